/*
 * Plays whole games from the main menu and checks how they end. The paths covered are winning by
 * kills, the survival-time score, losing on the clock, pausing and aborting with Escape. Every
 * test starts with StartGame, which waits until play has begun. Results are read from the level
 * name, the shown widgets and Game.inst's score fields.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests : GameTest
{
	[Fact]
	public void AWholeGameFromTheMenuToTheScoreScreen()
	{
		StartGame();
		Assert.Equal("02Canyons", StandIn.loadedLevel);
		Assert.Equal(3, CPUs.Length);
		Assert.NotNull(GameObject.FindWithTag("Me"));
		// The log is polled each frame; a line starting "sound turretFire" shows that a CPU fired
		// during play.
		Assert.True(RunUntil(() => StandIn.TakeLog().Any(l => l.StartsWith("sound turretFire")), 30), "no CPU turret fired");

		GameObject first = CPUs[0];
		string name = first.name;
		PlayerHits(first, 100);
		StandIn.Step();
		Assert.Equal(Game.inst.pprefsUserName + " just killed " + name + "!", Game.inst.announcementTxt);
		Assert.Equal(2, Game.inst.cpuTurretCount);
		// Killing the remaining two CPUs leaves none, which must end the game within a second.
		foreach (GameObject cpu in CPUs.Where(c => c.name != name)) PlayerHits(cpu, 100);

		Assert.True(RunUntil(() => Game.inst.gameOver, 1));
		Assert.True(RunUntil(() => Shows("Hit Escape To Exit Game"), 5));
		// Escape on the score overlay returns to the menu, where the score screen is read.
		StandIn.Press("escape");
		Assert.True(RunUntil(() => StandIn.loadedLevel == "01MainMenu", 5), "the game did not return to the menu");
		StandIn.Step();
		Assert.True(Shows("Your Score:"));
		Assert.True(Shows("DESTROYED CPUs:\t\t 3"));
		// A floor rather than an exact value: 3 × 3000 + 5000 = 14000, with the time and other
		// bonuses allowed on top.
		Assert.True(Convert.ToSingle(Game.inst.scoreAndStats["fscore"]) >= 3 * 3000 + 5000);
	}

	[Fact]
	public void TheSecondsThePlayerSurvivesInPlayAreScoredAtTheEnd()
	{
		StartGame();
		CeaseFire();
		// With the CPUs holding fire, the player survives 12 seconds of play before the last kill.
		StandIn.Run(12);
		foreach (GameObject cpu in CPUs) PlayerHits(cpu, 100);
		Assert.True(RunUntil(() => Game.inst.gameOver, 1));
		StandIn.Run(1);
		StandIn.Press("escape");
		Assert.True(RunUntil(() => StandIn.loadedLevel == "01MainMenu", 5));
		StandIn.Step();
		Assert.True(Shows("TIME SURVIVED:\t   12 secs"));
		// The final score is iscore + 5000 last-standing bonus + 12, one point per second
		// survived.
		Assert.Equal(Convert.ToSingle(Game.inst.scoreAndStats["iscore"]) + 5000 + 12, Convert.ToSingle(Game.inst.scoreAndStats["fscore"]));
	}

	[Fact]
	public void TheGameIsLostWhenTimeRunsOut()
	{
		StartGame();
		Assert.True(RunUntil(() => Game.inst.runGameTimer, 10));
		// Setting one second on the clock makes it run out within the 3 seconds allowed.
		Game.inst.timeLeft = 1;
		Assert.True(RunUntil(() => Game.inst.gameOver, 3));
		Assert.True(RunUntil(() => Game.inst.endGameDialogMode != 0, 3));
		// Dialog mode 1 and last = 0 mark a loss on time, with no last-standing bonus.
		Assert.Equal(1, Game.inst.endGameDialogMode);
		Assert.Equal(0, Convert.ToInt32(Game.inst.scoreAndStats["last"]));
	}

	[Fact]
	public void PPausesAndResumesTheGame()
	{
		StartGame();
		StandIn.Press("Pause");
		Assert.True(Game.inst.gamePaused);
		// Pausing sets the time scale to 0, so two seconds of frames leave timeLeft unchanged.
		Assert.Equal(0, Time.timeScale);
		float left = Game.inst.timeLeft;
		StandIn.Run(2);
		Assert.Equal(left, Game.inst.timeLeft);
		StandIn.Press("Pause");
		Assert.False(Game.inst.gamePaused);
		StandIn.Run(1);
		// After a second press the clock counts down again.
		Assert.True(Game.inst.timeLeft < left);
	}

	[Fact]
	public void EscapeAsksToAbortAndStopGameReturnsToTheMenu()
	{
		StartGame();
		StandIn.Press("escape");
		// Escape in play asks first, and Stop Game... confirms and loads the menu.
		Assert.True(Shows("Are you sure you want to abort the game?"));
		Click("Stop Game...");
		Assert.True(RunUntil(() => StandIn.loadedLevel == "01MainMenu", 5));
	}
}
