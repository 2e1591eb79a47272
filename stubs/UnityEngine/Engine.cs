// Stand-in for Unity's Time, Input, Screen, Application, Debug and PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static partial class Time
	{
		public static float deltaTime = 0.02f, time, timeScale = 1, realtimeSinceStartup, fixedDeltaTime = 0.02f;
		public static int frameCount;
	}

	/// <summary>Input as the host sets it: keys and buttons down this frame, held, up; axes; the mouse.</summary>
	public static partial class Input
	{
		internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;

		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetButtonDown(string name) { return down.Contains(name); }
		public static bool GetButtonUp(string name) { return up.Contains(name); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
	}

	public static partial class Screen
	{
		public static int width = 1024, height = 768;
		public static bool showCursor = true, lockCursor;
	}

	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, OSXDashboardPlayer, WindowsWebPlayer, WindowsEditor, LinuxPlayer }

	public static partial class Application
	{
		public static bool runInBackground;
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static void LoadLevel(string name) { StandIn.pendingLevel = name; }
		public static void OpenURL(string url) { StandIn.Log("OpenURL " + url); }
		public static void Quit() { StandIn.Log("Quit"); StandIn.quit = true; }
	}

	public static partial class Debug
	{
		public static void Log(object message) { StandIn.Log("Debug.Log: " + message); }
	}

	/// <summary>A key=value file, path from TW_PREFS, written on each set.</summary>
	public static partial class PlayerPrefs
	{
		static Dictionary<string, string> values;
		static string Path
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("TW_PREFS");
				return string.IsNullOrEmpty(p) ? System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TurretWars", "prefs.txt") : p;
			}
		}
		static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(Path))
						foreach (string line in File.ReadAllLines(Path))
						{
							int eq = line.IndexOf('=');
							if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
				}
				return values;
			}
		}
		/// <summary>Forgets what was read, so the next get reads the file again (TW_PREFS may have changed).</summary>
		public static void Reload() { values = null; }
		static void Set(string key, string value)
		{
			Values[key] = value;
			Directory.CreateDirectory(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(Path)));
			File.WriteAllLines(Path, Values.Select(p => p.Key + "=" + p.Value.Replace("\n", " ")));
		}
		public static void SetInt(string key, int value) { Set(key, value.ToString()); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
	}

	public static partial class StandIn
	{
		/// <summary>A key or button: down this frame, up the next (two frames run).</summary>
		public static void Press(string name) { Hold(name); Release(name); }
		/// <summary>A key or button goes down this frame (one frame runs) and stays held until Release.</summary>
		public static void Hold(string name)
		{
			Input.down.Add(name); Input.held.Add(name);
			Step();
			Input.down.Clear();
		}
		/// <summary>A held key or button goes up this frame (one frame runs).</summary>
		public static void Release(string name)
		{
			Input.held.Remove(name); Input.up.Add(name);
			Step();
			Input.up.Clear();
		}
		public static void SetAxis(string name, float value) { Input.axes[name] = value; }

		/// <summary>OnMouseDown to the collider under the mouse when the left button goes down.</summary>
		static void MouseDown()
		{
			Camera cam = Camera.main;
			if (!Input.GetMouseButtonDown(0) || cam == null) return;
			RaycastHit hit;
			if (Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit)) hit.collider.gameObject.SendMessage("OnMouseDown", null, SendMessageOptions.DontRequireReceiver);
		}

		static partial void ResetEngine()
		{
			Input.held.Clear(); Input.down.Clear(); Input.up.Clear(); Input.axes.Clear();
			Physics.ignored.Clear();
			GUI.BeginFrame(); GUI.EndFrame();
			if (Network.peerType != NetworkPeerType.Disconnected) Network.Disconnect();
			Network.isMessageQueueRunning = true;
			TakeLog();
		}
	}
}
