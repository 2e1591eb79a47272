using UnityEngine;
using Xunit;

public class ScreensTests : GameTest
{
	[Fact]
	public void TheMenuStartsOnTheSetupTabAndItsTabButtonsChangeTheTab()
	{
		Load("01MainMenu");
		Assert.True(Shows("Start A Game"));
		Assert.True(Shows("<tab_setup>"));
		Click("Options");
		Assert.True(Shows("<tab_options>"));
		Assert.True(Shows("Play Sound Fx"));
		Click("Game Setup");
		Assert.True(Shows("<tab_setup>"));
	}

	[Fact]
	public void TheDemoSlidesGoOnAndPlayTheDemoOpensTheMenu()
	{
		Load("Demo");
		Assert.False(Shows("Play The Demo"));
		Click("Next");
		Click("Next");
		Assert.Equal("demo_screen3", GameObject.Find("Demo").guiTexture.texture.name);
		Click("Play The Demo");
		Assert.Equal("01MainMenu", StandIn.loadedLevel);
	}

	[Fact]
	public void TheHelpPagesGoNextAndPreviousAndBackOpensTheMenu()
	{
		Load("HelpScreen");
		GUITexture page = (GUITexture)Object.FindObjectOfType(typeof(GUITexture));
		string first = page.texture.name;
		Click("Next");
		Assert.NotEqual(first, page.texture.name);
		Click("Previous");
		Assert.Equal(first, page.texture.name);
		Click("Back");
		Assert.Equal("01MainMenu", StandIn.loadedLevel);
	}

	[Theory]
	[InlineData("RegoScreen", "Thank you!")]
	[InlineData("UserRegistration", "Start Game")]
	public void RegisteringGoesOnToTheMenu(string scene, string then)
	{
		Load(scene);
		Click("Register Game...");
		Click(then);
		Assert.Equal("01MainMenu", StandIn.loadedLevel);
	}
}
