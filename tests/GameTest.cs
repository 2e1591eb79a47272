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
		// A prefs file of its own for each test, so names and options saved by one test never
		// reach the next.
		Environment.SetEnvironmentVariable("TW_PREFS", Path.Combine(Path.GetTempPath(), "tw_test_" + Guid.NewGuid().ToString("N") + ".txt"));
		// Prefs are loaded from that new file before the world is reset and the scenes are
		// registered.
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
		// On failure, lists every widget on screen to show what was there instead.
		Xunit.Assert.True(StandIn.Click(text), "no widget " + text + " in:\n" + string.Join("\n", StandIn.Widgets));
		StandIn.Step();
		StandIn.Step();
	}

	protected static bool Shows(string text) { return StandIn.Widgets.Any(w => w.text.Contains(text)); }

	/// <summary>Runs frames until the condition holds; false when it does not within the seconds given.</summary>
	protected static bool RunUntil(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds * 50; i++)
		{
			if (condition()) return true;
			StandIn.Step();
		}
		return condition();
	}

	/// <summary>The menu's Start A Game, until the countdown is over and play begins.</summary>
	protected static void StartGame()
	{
		Load("01MainMenu");
		StartFromTheMenu();
	}

	/// <summary>Start A Game on the menu that is up, until play begins.</summary>
	protected static void StartFromTheMenu()
	{
		Click("Start A Game");
		// 30 s covers the countdown before play.
		Xunit.Assert.True(RunUntil(() => Game.inst.beginPlay, 30), "the game did not begin");
	}

	/// <summary>
	/// Looked up again on every use, so this reflects the turrets alive at that moment.
	/// </summary>
	protected static GameObject[] CPUs { get { return GameObject.FindGameObjectsWithTag("CPU"); } }

	/// <summary>The CPU turrets stop choosing targets and firing.</summary>
	protected static void CeaseFire()
	{
		// Stopping its coroutines is what halts target choice and firing.
		foreach (GameObject cpu in CPUs) ((CPUTurretBrain)cpu.GetComponent(typeof(CPUTurretBrain))).StopAllCoroutines();
	}

	/// <summary>A direct hit by the player's shell on a CPU turret, as the shell tells it.</summary>
	protected static void PlayerHits(GameObject cpu, int damage)
	{
		((CPUDamageControl)cpu.GetComponent(typeof(CPUDamageControl))).ApplyingDamage(damage, new UnityScript.Lang.Array(Game.igID, Game.inst.pprefsUserName), true);
	}

	/// <summary>A shell of the player's dropped onto this object, as PlayerFireControl fires one.</summary>
	protected static Rigidbody PlayersShellOnto(Vector3 target, float height)
	{
		// Placed above the target and sent straight down, so it hits within a few frames.
		Rigidbody shell = (Rigidbody)UnityEngine.Object.Instantiate(Prefabs.Shell, target + Vector3.up * height, Quaternion.identity);
		GenericProjectileLogic logic = (GenericProjectileLogic)shell.GetComponent(typeof(GenericProjectileLogic));
		// The brain and shooter names mark the shell as the player's, so its hits and kills are
		// credited to the player.
		logic.brains = Game.inst.playerBrain;
		logic.shooterNames = new UnityScript.Lang.Array(Game.igID, Game.inst.pprefsUserName);
		shell.velocity = Vector3.down * 50;
		return shell;
	}
}
