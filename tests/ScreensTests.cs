/*
 * Walks the menu, high scores, demo, help, registration and GUI tester screens by clicking their
 * buttons. It then checks the text shown, the level loaded next, or the call log kept by StandIn.
 * Strings in angle brackets such as <tab_setup> are passed to Shows and Click like any other text.
 */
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
	public void TheHighScoresTabTellsOfTheFullVersionAndItsBuyButtonOpensTheShop()
	{
		Load("01MainMenu");
		Click("HighScores");
		Assert.True(Shows("The full version of Turret Wars MP will allow you to save your scores"));
		// Emptying the log first leaves only what the buy click writes.
		StandIn.TakeLog();
		Click("Buy TurretWars MP");
		Assert.Contains("OpenURL http://games.example/tw_mp.aspx", StandIn.TakeLog());
	}

	[Fact]
	public void TheDemoSlidesGoOnAndPlayTheDemoOpensTheMenu()
	{
		Load("Demo");
		Assert.False(Shows("Play The Demo"));
		// Two Next clicks move from the first slide, where Play The Demo is absent, to the third
		// slide.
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

	/// <summary>
	/// Converts an object's world position to screen pixels so it can be compared with the mouse
	/// position.
	/// </summary>
	static Vector3 OnScreen(string name) { return Camera.main.WorldToScreenPoint(GameObject.Find(name).transform.position); }

	static void MouseTo(Vector3 at)
	{
		// The depth is dropped and one frame is stepped, so the scene's scripts read the new
		// position.
		Input.mousePosition = new Vector3(at.x, at.y, 0);
		StandIn.Step();
	}

	[Fact]
	public void TheGUITestScreensToolbarChangesTabItsCursorObjectsFollowTheMouseAndItsCubeIsDragged()
	{
		Load("GUITester");
		Assert.True(Shows("Tab One"));
		Click("<toolbar_two>");
		Assert.True(Shows("Tab Two"));

		// the drag cube moves with the mouse while the button is held, and stays when it is let go
		MouseTo(OnScreen("DragCube"));
		StandIn.Hold("mouse 0");
		// While the button is held the cube follows the mouse. Precision 0 compares whole pixels.
		MouseTo(new Vector3(700, 500, 0));
		Assert.Equal(700, OnScreen("DragCube").x, 0);
		Assert.Equal(500, OnScreen("DragCube").y, 0);
		StandIn.Release("mouse 0");
		MouseTo(new Vector3(900, 100, 0));
		Assert.Equal(700, OnScreen("DragCube").x, 0);

		// the cursor icon follows the mouse; the follow cube once clicked
		MouseTo(new Vector3(200, 600, 0));
		Assert.Equal(200, OnScreen("CursorIcon").x, 0);
		Assert.Equal(600, OnScreen("CursorIcon").y, 0);
		MouseTo(OnScreen("FollowCube"));
		// A single press, not a hold, is enough for the follow cube to keep tracking the mouse
		// afterwards.
		StandIn.Press("mouse 0");
		MouseTo(new Vector3(300, 200, 0));
		Assert.Equal(300, OnScreen("FollowCube").x, 0);
		Assert.Equal(200, OnScreen("FollowCube").y, 0);
	}
}
