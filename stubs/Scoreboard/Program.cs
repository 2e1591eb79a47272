// Stands in for the game's scoreboard web server (post_score_20.asp, get_stats_MP_110.asp, get_score_20.asp).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

// A plain HTTP/1.1 server on 127.0.0.1, also usable as the game's HTTP proxy:
// a request is answered by the file name of its path, whatever the host.
// Port: first argument, else TW_SCOREBOARD_PORT, else 0 (any free port).
// Scores are kept in memory, and in the file TW_SCOREBOARD_FILE when set (one query string a line).
public static class Program
{
	static List<Dictionary<string, string>> scores = new List<Dictionary<string, string>>();
	static string scoreFile;

	public static void Main(string[] args)
	{
		string portText = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("TW_SCOREBOARD_PORT");
		int port = string.IsNullOrEmpty(portText) ? 0 : int.Parse(portText, CultureInfo.InvariantCulture);
		scoreFile = Environment.GetEnvironmentVariable("TW_SCOREBOARD_FILE");
		if (!string.IsNullOrEmpty(scoreFile) && File.Exists(scoreFile))
		{
			foreach (string line in File.ReadAllLines(scoreFile))
			{
				if (line.Length > 0)
					scores.Add(ParseFields(line));
			}
		}

		TcpListener listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("Scoreboard listening on http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/");
		while (true)
		{
			using (TcpClient client = listener.AcceptTcpClient())
			{
				try
				{
					Serve(client);
				}
				catch (Exception e)
				{
					Console.WriteLine("error: " + e.Message);
				}
			}
		}
	}

	// Reads one request (request line, headers, Content-Length body) and writes one answer.
	static void Serve(TcpClient client)
	{
		client.ReceiveTimeout = 5000;
		NetworkStream stream = client.GetStream();
		StreamReader reader = new StreamReader(stream, Encoding.Latin1);
		string requestLine = reader.ReadLine();
		if (string.IsNullOrEmpty(requestLine))
			return;
		int contentLength = 0;
		string header;
		while (!string.IsNullOrEmpty(header = reader.ReadLine()))
		{
			int colon = header.IndexOf(':');
			if (colon > 0 && header.Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase))
				contentLength = int.Parse(header.Substring(colon + 1).Trim(), CultureInfo.InvariantCulture);
		}
		char[] body = new char[contentLength];
		int read = 0;
		while (read < contentLength)
		{
			int n = reader.Read(body, read, contentLength - read);
			if (n <= 0)
				break;
			read += n;
		}

		string[] parts = requestLine.Split(' ');
		string target = parts.Length > 1 ? parts[1] : "/";
		string query = "";
		int mark = target.IndexOf('?');
		if (mark >= 0)
		{
			query = target.Substring(mark + 1);
			target = target.Substring(0, mark);
		}
		string file = target.Substring(target.LastIndexOf('/') + 1).ToLowerInvariant();
		Dictionary<string, string> fields = ParseFields(query);
		foreach (KeyValuePair<string, string> pair in ParseFields(new string(body, 0, read)))
			fields[pair.Key] = pair.Value;

		int status = 200;
		string answer;
		if (parts[0] != "GET" && parts[0] != "POST")
		{
			status = 405;
			answer = "Method not allowed";
		}
		else if (file == "post_score_20.asp")
		{
			if (fields.ContainsKey("score"))
			{
				KeepScore(fields);
				answer = "OK";
			}
			else
			{
				status = 400;
				answer = "Missing score";
			}
		}
		else if (file == "get_stats_mp_110.asp")
		{
			answer = Stats(Field(fields, "userid"));
		}
		else if (file == "get_score_20.asp")
		{
			answer = ScoreList(fields);
		}
		else
		{
			status = 404;
			answer = "Not found";
		}
		Console.WriteLine(parts[0] + " " + file + " " + status);

		byte[] bytes = Encoding.UTF8.GetBytes(answer);
		string head = "HTTP/1.1 " + status + " " + (status == 200 ? "OK" : status == 400 ? "Bad Request" : status == 404 ? "Not Found" : "Method Not Allowed") + "\r\n"
			+ "Content-Type: text/plain; charset=utf-8\r\n"
			+ "Content-Length: " + bytes.Length + "\r\n"
			+ "Connection: close\r\n\r\n";
		byte[] headBytes = Encoding.ASCII.GetBytes(head);
		stream.Write(headBytes, 0, headBytes.Length);
		stream.Write(bytes, 0, bytes.Length);
		stream.Flush();
	}

	// name=value&name=value, url-encoded ('+' is a space).
	static Dictionary<string, string> ParseFields(string text)
	{
		Dictionary<string, string> fields = new Dictionary<string, string>();
		foreach (string pair in text.Split('&'))
		{
			if (pair.Length == 0)
				continue;
			int eq = pair.IndexOf('=');
			string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
			fields[name] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return fields;
	}

	static string Field(Dictionary<string, string> fields, string name)
	{
		string value;
		return fields.TryGetValue(name, out value) ? value : "";
	}

	// A number the game wrote unescaped with ToString(): "12", "12.5", "12,5" under a comma culture,
	// or "7.5E+07", whose '+' arrives as a space.
	static double Number(Dictionary<string, string> fields, string name)
	{
		double value;
		string text = Field(fields, name).Trim().Replace(',', '.').Replace(' ', '+');
		return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
	}

	static void KeepScore(Dictionary<string, string> fields)
	{
		scores.Add(fields);
		if (string.IsNullOrEmpty(scoreFile))
			return;
		StringBuilder line = new StringBuilder();
		foreach (KeyValuePair<string, string> pair in fields)
			line.Append(line.Length > 0 ? "&" : "").Append(WebUtility.UrlEncode(pair.Key)).Append('=').Append(WebUtility.UrlEncode(pair.Value));
		File.AppendAllText(scoreFile, line + "\n");
	}

	// One user's total of a posted field (or, with field "games"/"lts", the count of games / last-standing games).
	static double Total(string userid, string field)
	{
		double total = 0;
		foreach (Dictionary<string, string> score in scores)
		{
			if (Field(score, "userid") != userid)
				continue;
			if (field == "games")
				total += 1;
			else if (field == "lts")
				total += Number(score, "last") > 0 ? 1 : 0;
			else
				total += Number(score, field);
		}
		return total;
	}

	// 1 + the number of other kept users with a greater total; 0 for a user with no kept game.
	static int Rank(string userid, string field)
	{
		if (Total(userid, "games") == 0)
			return 0;
		double mine = Total(userid, field);
		HashSet<string> users = new HashSet<string>();
		foreach (Dictionary<string, string> score in scores)
			users.Add(Field(score, "userid"));
		int rank = 1;
		foreach (string other in users)
		{
			if (other != userid && Total(other, field) > mine)
				rank++;
		}
		return rank;
	}

	static string Whole(double value)
	{
		return Math.Round(value).ToString("0", CultureInfo.InvariantCulture);
	}

	static string Percent(double part, double whole)
	{
		return (whole > 0 ? part / whole * 100 : 0).ToString("0.00", CultureInfo.InvariantCulture);
	}

	// The comma list GameSetupGUI.DoRanksGUI reads, positions 0..26, then "@".
	static string Stats(string userid)
	{
		double shots = Total(userid, "shotsfired");
		double hits = Total(userid, "directhits");
		double radius = Total(userid, "radiusblast");
		double foughtC = Total(userid, "fought_c");
		double killedC = Total(userid, "killed_c");
		double foughtH = Total(userid, "fought_h");
		double killedH = Total(userid, "killed_h");
		double games = Total(userid, "games");
		double total = Total(userid, "score");
		double best = 0;
		foreach (Dictionary<string, string> score in scores)
		{
			if (Field(score, "userid") == userid)
				best = Math.Max(best, Number(score, "score"));
		}
		string[] stats = new string[]
		{
			Whole(shots), Whole(hits), Percent(hits, shots), Whole(radius), Percent(radius, shots),
			Whole(foughtC), Whole(killedC), Percent(killedC, foughtC),
			Whole(foughtH), Whole(killedH), Percent(killedH, foughtH),
			Whole(foughtC + foughtH), Whole(killedC + killedH), Percent(killedC + killedH, foughtC + foughtH),
			Whole(Total(userid, "bombers")), Rank(userid, "bombers").ToString(),
			Whole(Total(userid, "dropships")), Rank(userid, "dropships").ToString(),
			Whole(Total(userid, "cbunker")), Rank(userid, "cbunker").ToString(),
			Whole(Total(userid, "lts")), Rank(userid, "lts").ToString(),
			Whole(games), Whole(total), Rank(userid, "score").ToString(),
			Whole(games > 0 ? total / games : 0), Whole(best),
			"@"
		};
		return string.Join(",", stats);
	}

	// The kept scores, best first, one a line; filtered by diff, env, turrets and userid when the query gives them.
	static string ScoreList(Dictionary<string, string> query)
	{
		List<Dictionary<string, string>> list = new List<Dictionary<string, string>>();
		foreach (Dictionary<string, string> score in scores)
		{
			if (Matches(query, "diff", score, "difficulty") && Matches(query, "env", score, "env")
				&& Matches(query, "turrets", score, "turrets") && Matches(query, "userid", score, "userid"))
				list.Add(score);
		}
		list.Sort((a, b) => Number(b, "score").CompareTo(Number(a, "score")));
		if (list.Count == 0)
			return "No scores kept.";
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < list.Count; i++)
			text.Append((i + 1) + ".\t" + Field(list[i], "name") + "\t" + Whole(Number(list[i], "score")) + "\t" + Field(list[i], "env") + "\n");
		return text.ToString();
	}

	static bool Matches(Dictionary<string, string> query, string name, Dictionary<string, string> score, string field)
	{
		return !query.ContainsKey(name) || Field(query, name) == Field(score, field);
	}
}
