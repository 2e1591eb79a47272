// Test helper: a fresh stand-in world with the host's scene builders, its own prefs file.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest
{
	protected GameTest()
	{
		Environment.SetEnvironmentVariable("TW_PREFS", Path.Combine(Path.GetTempPath(), "tw_test_" + Guid.NewGuid().ToString("N") + ".txt"));
		PlayerPrefs.Reload();
		StandIn.Reset();
		Scenes.RegisterAll();
	}

	/// <summary>Loads a scene as the host does and runs its first frame.</summary>
	protected static void Load(string scene)
	{
		StandIn.LoadScene(scene);
		StandIn.Step();
	}

	/// <summary>Clicks the widget with this text, as the host's `click TEXT`.</summary>
	protected static void Click(string text)
	{
		Xunit.Assert.True(StandIn.Click(text), "no widget " + text + " in:\n" + string.Join("\n", StandIn.Widgets));
		StandIn.Step();
		StandIn.Step();
	}

	protected static bool Shows(string text) { return StandIn.Widgets.Any(w => w.text.Contains(text)); }
}
