// Stand-in for Unity's WWW and WWWForm: real HTTP through HttpClient (HTTP_PROXY honoured), done in the background.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public partial class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public partial class WWW
	{
		readonly Task task;
		public string url, error, data = "";
		public string text { get { return data; } }
		public bool isDone { get { return task.IsCompleted; } }

		public WWW(string url) : this(url, null) { }
		public WWW(string url, WWWForm form)
		{
			this.url = url;
			task = Fetch(form);
		}
		async Task Fetch(WWWForm form)
		{
			string proxy = Environment.GetEnvironmentVariable("HTTP_PROXY") ?? Environment.GetEnvironmentVariable("http_proxy");
			HttpClientHandler handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy), Proxy = string.IsNullOrEmpty(proxy) ? null : new WebProxy(proxy) };
			try
			{
				HttpClient client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(10) };
				HttpResponseMessage r = form == null ? await client.GetAsync(url) : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
				data = await r.Content.ReadAsStringAsync();
				if (!r.IsSuccessStatusCode) error = (int)r.StatusCode + " " + r.ReasonPhrase;
			}
			catch (Exception e) { error = e.Message; }
		}
		/// <summary>
		/// Spaces become %20 here, where Unity's EscapeURL writes +; likewise UnEscapeURL below
		/// leaves + as is, where Unity's gives a space.
		/// </summary>
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s ?? ""); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s ?? ""); }
	}
}
