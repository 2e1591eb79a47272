/*
 * Checks that the Options toggles switch the button click sound and the menu music, as read from
 * the StandIn log. It also checks that the shell marker follows a fired shell on screen.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SoundAndMarkerTests : GameTest
{
	[Fact]
	public void TheClickSoundAndTheMenuMusicFollowTheOptionsToggles()
	{
		Load("01MainMenu");
		Click("Options");
		Click("Play Sound Fx");
		// Emptying the log keeps only the entries written by the next click.
		StandIn.TakeLog();
		Click("In Game");
		Assert.DoesNotContain(StandIn.TakeLog(), l => l.StartsWith("sound buttonClick"));
		Click("Play Sound Fx");
		Assert.Contains(StandIn.TakeLog(), l => l.StartsWith("sound buttonClick"));

		Click("Play Background Music");
		Assert.Contains("sound stopped on __MenuMusic", StandIn.TakeLog());
		Click("Play Background Music");
		Assert.Contains("sound menuMusic on __MenuMusic", StandIn.TakeLog());
	}

	[Fact]
	public void TheShellMarkerSitsAtTheShellsScreenPoint()
	{
		StartGame();
		StandIn.Press("Fire1");
		StandIn.Run(0.5f);
		ProjectileFollower marker = (ProjectileFollower)Object.FindObjectOfType(typeof(ProjectileFollower));
		Assert.NotNull(marker.target);
		// The marker is compared in viewport coordinates, which run from 0 to 1 across the screen,
		// to three decimals.
		Vector3 at = Camera.main.WorldToViewportPoint(marker.target.position);
		Assert.Equal(at.x, marker.transform.position.x, 3);
		Assert.Equal(at.y, marker.transform.position.y, 3);
		Assert.Equal("projFollower", marker.guiTexture.texture.name);
	}
}
