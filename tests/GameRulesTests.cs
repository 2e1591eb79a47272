/*
 * Checks game rules through the scripted scene world that GameTest resets for each test. The quit
 * dialog and the saved prefs are driven through menu clicks. Kill credit, the kill announcement
 * and burnt damage states are driven by calling a CPU's damage control or dropping a player's
 * shell. The score formula is checked by filling scoreAndStats by hand and calling
 * CalculateGameScore. Every test starts from a fresh prefs file.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameRulesTests : GameTest
{
	[Fact]
	public void QuitAsksFirstAndYesKeepsTheNameAndOptionsForTheNextStart()
	{
		Load("01MainMenu");
		// Types "Ann" into the name field, found by its initial text; the Step lets the menu read
		// the new value before the next click.
		StandIn.Click(StandIn.Widgets.First(w => w.kind == "TextField" && w.text == "Please change this").index, "Ann");
		StandIn.Step();
		Click("Options");
		Click("Play Sound Fx");
		Click("Game Setup");
		// Quit must first ask; answering No closes the question without quitting, and only Yes
		// sets the quit flag.
		Click("Quit");
		Assert.True(Shows("Are you sure you want to quit the game?"));
		Click("No");
		Assert.False(Shows("Are you sure you want to quit the game?"));
		Assert.False(StandIn.quit);

		Click("Quit");
		Click("Yes");
		Assert.True(StandIn.quit);
		// TW_PREFS is the per-test file set in GameTest's constructor, so Yes must have written
		// the name there.
		Assert.Contains("pprefsUserName=Ann", File.ReadAllLines(Environment.GetEnvironmentVariable("TW_PREFS")));

		// Rebuilds the world from nothing but keeps TW_PREFS, so the menu that loads next can only
		// get "Ann" and the sound setting from the saved file.
		PlayerPrefs.Reload();
		StandIn.Reset();
		Scenes.RegisterAll();
		Load("01MainMenu");
		Assert.Contains(StandIn.Widgets, w => w.kind == "TextField" && w.text == "Ann");
		// The single Play Sound Fx click made before quitting is still in effect after the
		// restart.
		Assert.False(Game.inst.pbsCanSFX);
	}

	[Fact]
	public void AKillByACPUIsAnnouncedButNotCreditedToThePlayer()
	{
		StartGame();
		// The shooter array starts with "CPU1" rather than Game.igID, which is how this kill is
		// marked as not the player's.
		GameObject dead = CPUs[1];
		string name = dead.name;
		((CPUDamageControl)dead.GetComponent(typeof(CPUDamageControl))).ApplyingDamage(100, new UnityScript.Lang.Array("CPU1", CPUs[0].name), true);
		StandIn.Step();
		Assert.Equal(CPUs[0].name + " just killed " + name + "!", Game.inst.announcementTxt);
		// One of the three CPU turrets is gone.
		Assert.Equal(2, Game.inst.cpuTurretCount);
		// Neither the destroyed count nor the player's score moves for a kill the player did not
		// make.
		Assert.Equal(0, Convert.ToInt32(Game.inst.scoreAndStats["destroyedC"]));
		Assert.Equal(0, Convert.ToInt32(Game.inst.scoreAndStats["iscore"]));
	}

	[Fact]
	public void APlayersShellThatDestroysACPUShowsTheKillAnnouncementOnThePlayersScreen()
	{
		StartGame();
		GameObject cpu = CPUs[0];
		string name = cpu.name;
		((CPUDamageControl)cpu.GetComponent(typeof(CPUDamageControl))).armour = 25;
		// The shell starts 6 units above the turret and falls at 50 per second, so it hits well
		// within the 3 seconds (150 frames) given below.
		Rigidbody shell = PlayersShellOnto(cpu.transform.position, 6);
		Assert.True(RunUntil(() => shell == null, 3));
		// The player sees the kill announcement in the player brain's own feedback text, not only
		// in the shared announcement.
		Assert.Equal(Game.inst.pprefsUserName + " just killed " + name + "!", Game.inst.playerBrain.nwFeedbackTxt);
	}

	[Fact]
	public void TheScoreAddsTimeAndBonusesAndTheLastStandingBonusOnlyWhileAlive()
	{
		Load("01MainMenu");
		Game g = Game.inst;
		// The score values below are set by hand, so no game has to be played.
		g.pprefsGameDifficulty = 1;
		g.scoreAndStats["iscore"] = 1000;
		g.scoreAndStats["time"] = 99.6f;
		g.scoreAndStats["bscore"] = 15000;
		g.scoreAndStats["dscore"] = 12000;
		g.scoreAndStats["shots"] = 4;
		g.scoreAndStats["hits"] = 1;
		g.scoreAndStats["destroyedC"] = 1;
		g.scoreAndStats["foughtC"] = 2;
		g.CalculateGameScore();
		// 1000 (iscore) + 5000 last-standing bonus + 100 for 99.6 seconds rounded + 15000 + 12000
		// = 33100.
		Assert.Equal(1000 + 5000 + 100 + 15000 + 12000, Convert.ToSingle(g.scoreAndStats["fscore"]));
		// 1 destroyed of 2 fought gives 50.00%; 1 hit of 4 shots gives 25.00%.
		Assert.Contains("DESTROYED CPUs:\t\t 1 ( 50.00%)", g.scoreStr);
		Assert.Contains("DIRECT HITS:\t\t\t 1 ( 25.00%)", g.scoreStr);

		g.playerIsDead = true;
		g.CalculateGameScore();
		// Once the player is dead, the same stats lose only the 5000 last-standing bonus: 28100.
		Assert.Equal(1000 + 100 + 15000 + 12000, Convert.ToSingle(g.scoreAndStats["fscore"]));
	}

	[Fact]
	public void ACPUTurretIsDamagedThroughItsRPCAndShowsItsBurntTextureAndFire()
	{
		StartGame();
		// CPU shells must not change the armour readings below.
		CeaseFire();
		GameObject cpu = CPUs[0];
		CPUDamageControl armour = (CPUDamageControl)cpu.GetComponent(typeof(CPUDamageControl));
		PlayerHits(cpu, 60);
		// 100 - 60 leaves 40, and the damaged turret swaps to its burnt texture.
		Assert.Equal(40, armour.armour);
		Assert.EndsWith("_burnt", armour.turretTex.material.mainTexture.name);
		StandIn.Step();
		// A damaged turret that is not destroyed must survive the next frame.
		Assert.True(cpu != null);

		// its fire burns on while the smoke of another, destroyed, burns out (10 s) and goes (20 s)
		ParticleEmitter fire = (ParticleEmitter)GameObject.Find("OnFire(Clone)").GetComponent(typeof(ParticleEmitter));
		// A second CPU is destroyed so that its smoke can be timed against the first one's fire.
		PlayerHits(CPUs[1], 100);
		StandIn.Step();
		ParticleEmitter smoke = (ParticleEmitter)GameObject.Find("Smoke(Clone)").GetComponent(typeof(ParticleEmitter));
		StandIn.Run(10.5f);
		// 10.5 s after the kill the smoke is dying out, while the damaged turret's fire still
		// emits at its full rate of 10.
		Assert.True(smoke.minEmission < 1);
		Assert.Equal(10, fire.minEmission);
		StandIn.Run(10);
		// By 20.5 s the smoke object itself has been destroyed.
		Assert.True(smoke == null);
	}
}
