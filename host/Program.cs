// The host: does Unity's part. It registers the scene builders, starts a scene, runs frames and reads one command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// The screen text Print wrote last; Print writes a screen only when it differs, and "show"
	/// clears this so the next Print writes it again.
	/// </summary>
	static string lastScreen = "";

	public static int Main(string[] args)
	{
		Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
		Scenes.RegisterAll();
		StandIn.LoadScene(args.Length > 0 ? args[0] : "01MainMenu");
		StandIn.Step();
		Print();
		string line;
		// The loop ends at the end of input, on a "quit" line, or once StandIn.quit is set;
		// ApplicationQuit runs in each of these cases.
		while (!StandIn.quit && (line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line == "") continue;
			if (line == "quit") break;
			Console.WriteLine("> " + line);
			if (!Command(line)) Console.WriteLine("unknown command: " + line);
			Print();
		}
		StandIn.ApplicationQuit();
		return 0;
	}

	/// <summary>Runs one command; false when it is not one.</summary>
	public static bool Command(string line)
	{
		// At most three words, so that for "type" the third word keeps the rest of the line with
		// its spaces: "type 2 hello world" gives w[1] "2" and w[2] "hello world". Main drops blank
		// lines, so w[0] exists.
		string[] w = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
		string rest = line.Length > w[0].Length ? line.Substring(w[0].Length).Trim() : "";
		switch (w[0])
		{
			case "show": lastScreen = ""; break;
			case "click":
				// A number clicks a widget by its index; any other text clicks by label. An
				// unknown label is reported here and still returns true, so Main does not also
				// print "unknown command".
				if (int.TryParse(rest, out int n)) StandIn.Click(n);
				else if (!StandIn.Click(rest)) { Console.WriteLine("no widget " + rest); return true; }
				StandIn.Step();
				StandIn.Step();
				break;
			case "type":
				if (w.Length < 2 || !int.TryParse(w[1], out int t)) return false;
				StandIn.Click(t, w.Length > 2 ? w[2] : "");
				StandIn.Step();
				StandIn.Step();
				break;
			case "key":
			case "button":
				StandIn.Press(rest);
				break;
			case "hold":
				StandIn.Hold(rest);
				break;
			case "release":
				StandIn.Release(rest);
				break;
			case "axis":
				// the name may hold spaces ("Mouse X"): the value and the seconds are the last two words
				string[] v = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
				// For "axis Mouse X 1 0.5", v is Mouse, X, 1, 0.5: the axis "Mouse X" is held at 1
				// for 0.5 seconds, then set back to 0.
				if (v.Length < 3 || !Number(v[v.Length - 2], out float value) || !Number(v[v.Length - 1], out float seconds)) return false;
				string axis = string.Join(" ", v.Take(v.Length - 2));
				StandIn.SetAxis(axis, value);
				StandIn.Run(seconds);
				StandIn.SetAxis(axis, 0);
				break;
			case "mouse":
				// x and y become Input.mousePosition, and one frame runs with it.
				if (w.Length < 3 || !Number(w[1], out float x) || !Number(w[2], out float y)) return false;
				Input.mousePosition = new Vector3(x, y, 0);
				StandIn.Step();
				break;
			case "wait":
				if (!Number(rest, out float wait)) return false;
				StandIn.Run(wait);
				break;
			case "list":
				foreach (GameObject g in UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>().Select(x => x.gameObject))
					Console.WriteLine("  " + g.name + " [" + g.tag + "] " + g.transform.position);
				break;
			default: return false;
		}
		return true;
	}

	static bool Number(string s, out float f) { return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f); }

	static void Print()
	{
		foreach (string l in StandIn.TakeLog()) Console.WriteLine("  log: " + l);
		// The screen is the widgets, then each enabled GUITexture that has a texture, then each
		// enabled GUIText whose text is not empty.
		string screen = string.Join("\n", StandIn.Widgets.Select(x => "  " + x)
			.Concat(UnityEngine.Object.FindObjectsOfType(typeof(GUITexture)).Cast<GUITexture>().Where(g => g.enabled && g.texture != null).Select(g => "  picture <" + g.texture.name + "> at " + g.transform.position))
			.Concat(UnityEngine.Object.FindObjectsOfType(typeof(GUIText)).Cast<GUIText>().Where(g => g.enabled && g.text != "").Select(g => "  text \"" + g.text + "\" at " + g.transform.position)));
		if (screen != lastScreen) Console.WriteLine("screen:\n" + screen);
		lastScreen = screen;
	}
}
