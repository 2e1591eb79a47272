/*
 * Drives a running game through the StandIn input and frame helpers and checks the player's
 * turret: firing power, taunts saved from the menu, mouse aiming, bonus bunkers, missiles and the
 * player's death. Each test first loads a scene or starts a game. It then feeds input and advances
 * frames with Run, Step or RunUntil, and reads the results from Game.inst and the scene.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayerTests : GameTest
{
	/// <summary>
	/// These read through Game.inst on every use, so they follow whichever game the current test
	/// has started.
	/// </summary>
	static PlayerMainLogic Player { get { return Game.inst.playerBrain; } }
	static int Armour { get { return Player.armourer.armour; } }

	[Fact]
	public void InputFiresAShellFromTheBarrelWithThePowerSetAndCountsTheShot()
	{
		StartGame();
		StandIn.Hold("e");
		StandIn.Run(1);
		StandIn.Release("e");
		Assert.Equal(70.4, Player.power, 1); // 20 a second for the frame it went down and the second it was held
		StandIn.Press("Fire1");
		GenericProjectileLogic shell = (GenericProjectileLogic)UnityEngine.Object.FindObjectOfType(typeof(GenericProjectileLogic));
		Assert.NotNull(shell);
		Assert.True(Vector3.Distance(shell.transform.position, Player.gunner.transform.position) < 5);
		// Precision 0 compares rounded values, so the 70.4 power set above is expected to launch
		// the shell at about 70.
		Assert.Equal(70, shell.rigidbody.velocity.magnitude, 0);
		Assert.Equal(1, Convert.ToInt32(Game.inst.scoreAndStats["shots"]));
		Assert.True(Game.inst.projectileInFlight);
	}

	[Fact]
	public void TheTauntsTypedInTheEditorAreKeptAndKeys3To7ShowThemInAGame()
	{
		Load("01MainMenu");
		StandIn.Click(StandIn.Widgets.First(w => w.tooltip == "Set your in-game instant messages").index);
		// A short run lets the window opened by the click be drawn, so its text fields exist
		// before they are listed.
		StandIn.Run(0.04f);
		int[] fields = StandIn.Widgets.Where(w => w.kind == "TextField").Select(w => w.index).ToArray();
		Assert.Equal(5, fields.Length);
		for (int i = 0; i < 5; i++)
		{
			StandIn.Click(fields[i], "taunt " + (i + 1));
			StandIn.Step();
		}
		Click("Save and Return");
		// TW_PREFS names the file the saved preferences are written to. Finding the fifth taunt
		// there shows all five fields were stored.
		Assert.Contains("pprefsIM5=taunt 5", File.ReadAllLines(Environment.GetEnvironmentVariable("TW_PREFS")));

		StartFromTheMenu();
		for (int i = 1; i <= 5; i++)
		{
			// Keys are numbered two above the taunt, so key 3 shows taunt 1 and key 7 shows taunt
			// 5.
			StandIn.Press((i + 2).ToString());
			Assert.True(Shows(Game.inst.pprefsUserName + ": taunt " + i));
		}
	}

	[Fact]
	public void WithMouseControlOnTheMouseAxesTurnTheTurretAndPitchTheBarrel()
	{
		Load("01MainMenu");
		Click("Options");
		Click("Control Turret With Mouse");
		Click("Game Setup");
		StartFromTheMenu();
		float heading = Player.turret.eulerAngles.y, pitch = Player.barrelAngle;
		StandIn.SetAxis("Horizontal", 1);
		StandIn.Run(0.5f);
		StandIn.SetAxis("Horizontal", 0);
		// With mouse control on, the horizontal axis must leave the heading unchanged.
		Assert.Equal(heading, Player.turret.eulerAngles.y, 2);

		StandIn.SetAxis("Mouse X", 1);
		StandIn.SetAxis("Mouse Y", 1);
		StandIn.Run(0.5f);
		// eulerAngles.y wraps into the range 0 to 360, so the expected heading is taken modulo
		// 360.
		Assert.Equal((heading + 0.5f * Player.turnSpeed) % 360, Player.turret.eulerAngles.y, 1);
		Assert.Equal(pitch + 0.5f * Player.pitchSpeed, Player.barrelAngle, 1);
	}

	[Fact]
	public void AShellOnAHealthBunkerRaisesTheArmour()
	{
		StartGame();
		Player.armourer.armour = 50;
		Transform bunker = (Transform)Network.Instantiate(Prefabs.BonusBunkers[0], Vector3.zero, Quaternion.identity, 0);
		Assert.Equal("Health-bunker", bunker.tag);
		PlayersShellOnto(bunker.position, 10);
		Assert.True(RunUntil(() => Armour != 50, 3));
		Assert.Equal(55, Armour);
		Assert.Equal(1, Convert.ToInt32(Game.inst.scoreAndStats["health"]));
	}

	[Fact]
	public void AMissileFromTheMissileBunkerFliesToTheTurretAimedAtAndDestroysIt()
	{
		StartGame();
		StandIn.Press("Fire2");
		// With no missile held, this first Fire2 launches nothing.
		Assert.Null(GameObject.Find("missilePlayer"));

		Rigidbody shell = PlayersShellOnto(GameObject.FindWithTag("Missile-bunker").transform.position, 6);
		Assert.True(RunUntil(() => shell == null, 3));
		// One more frame lets the GUI draw the new missile count.
		StandIn.Step();
		Assert.True(Shows("Missiles: 1"));

		// a clear field: a bunker in the missile's way would take its hit
		foreach (Transform t in Prefabs.BonusBunkers)
			foreach (GameObject b in GameObject.FindGameObjectsWithTag(t.tag)) UnityEngine.Object.Destroy(b);
		GameObject cpu = CPUs[0];
		Vector3 to = cpu.transform.position - Player.transform.position;
		// The vertical part is dropped, so the turret turns only in heading toward the target.
		Player.turret.rotation = Quaternion.LookRotation(new Vector3(to.x, 0, to.z));
		StandIn.Press("Fire2");
		GameObject missile = GameObject.Find("missilePlayer");
		Assert.NotNull(missile);
		Assert.Equal(0, Player.missilesHeld);
		Assert.True(RunUntil(() => missile == null, 20), "the missile did not land");
		// Unity's overloaded == treats a destroyed object as null, which is how the waits above
		// and this check see the missile and the turret gone.
		Assert.True(cpu == null, "the turret aimed at was not destroyed");
		Assert.Equal(2, CPUs.Length);
		Assert.Equal(1, Convert.ToInt32(Game.inst.scoreAndStats["destroyedC"]));
	}

	[Fact]
	public void ThePlayersDeathCreditsTheKillerAndTheOverviewLabelsTheTurretsInSight()
	{
		StartGame();
		string me = GameObject.FindWithTag("Me").name;
		// Of the two names passed, the announcement credits the last one, CPU01.
		Player.armourer.ApplyingDamage(150, new UnityScript.Lang.Array("CPU7", "CPU01"), true);
		Assert.True(RunUntil(() => Game.inst.playerIsDead, 3));
		Assert.Equal("CPU01 just killed " + me + "!", Game.inst.announcementTxt);
		StandIn.Step();
		Assert.Null(GameObject.FindWithTag("Me"));
		Assert.True(RunUntil(() => Shows("Name         Health"), 10), "no player list");
		Assert.True(Shows("CPU01"));

		// the camera flies up to its overview and stays there, labelling the turrets in its sight
		StandIn.Run(10);
		// This takes the first GUIText under each remaining CPU turret. Only one turret in sight
		// needs its label enabled and showing its name with full armour.
		GUIText[] labels = CPUs.Select(c => (GUIText)c.GetComponentsInChildren(typeof(GUIText))[0]).ToArray();
		Assert.Contains(labels, l => l.enabled && l.text == l.transform.root.name + "\nArmor: 100%");
	}
}
