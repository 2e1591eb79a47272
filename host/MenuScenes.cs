// The scene 01MainMenu with the managers kept through loads, and the other screens the game loads by name.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterMenuScenes()
	{
		StandIn.RegisterScene("01MainMenu", BuildMainMenu);
		StandIn.RegisterScene("Demo", BuildDemo);
		StandIn.RegisterScene("HelpScreen", BuildHelpScreen);
		StandIn.RegisterScene("RegoScreen", BuildRegoScreen);
		StandIn.RegisterScene("UserRegistration", BuildUserRegistration);
		StandIn.RegisterScene("GUITester", BuildGUITester);
	}

	static GUISkin s3Menu;
	/// <summary>The game's one menu skin, shared by every script that draws with it.</summary>
	static GUISkin S3Menu { get { return s3Menu ?? (s3Menu = Skin("s3Menu")); } }

	static void BuildMainMenu()
	{
		// __Managers and the music are made once: Game and NullFollowCamera keep them (DontDestroyOnLoad).
		if (GameObject.Find("__Managers") == null) BuildManagers();

		GameObject cam = Make("Main Camera", "MainCamera", null, new Vector3(0, 1, -10));
		Add<Camera>(cam);

		// The menu turret that follows the cursor; GameSetupGUI shows turrets[0].
		GameObject turret = Make("GUITurret", "Untagged", null, Vector3.zero);
		Add<GUITurretAimAtTarget>(turret);
		GameObject barrel = Make("GunBarrel", "Untagged", turret.transform, new Vector3(0, 0.5f, 0));
		Add<GUITurretAimGunBarrel>(barrel);

		GameObject menu = Make("Menu");
		Add<GameSetupGUI>(menu, g =>
		{
			g.s3Menu = S3Menu;
			g.mainBGPic = Tex("menu_bg");
			g.tabOverlays = Texs("tab_setup", "tab_options", "tab_ranks", "tab_highscores");
			g.nwIcon = Tex("nw_icon");
			g.slotsGUIBG = Texs("slots_bg");
			g.slotIcons = Texs("slot_empty", "slot_cpu", "slot_human");
			g.buttonIcons = Texs("icon_join", "icon_create");
			g.turrets = new[] { turret };
		});
	}

	static void BuildManagers()
	{
		Prefabs.Ensure();
		GameObject managers = Make("__Managers");
		Game game = Add<Game>(managers, g =>
		{
			g.s3Menu = S3Menu;
			g.turretNames = new[] { "Goodguys", "Reds", "Spacemen", "Tinmen" };
			g.levels = new[] { "Canyons" };
			g.times = new[] { 3f };
			g.gameOverGfx = Texs("gameover_outoftime", "gameover_lastturret", "gameover_dead");
			g.playerListBack = Tex("playerlist_back");
			g.playerListBackTop = Tex("playerlist_back_top");
			g.playerListBackBot = Tex("playerlist_back_bot");
			g.enemyTurrets = Prefabs.EnemyTurrets;
			g.playerTurrets = Prefabs.PlayerTurrets;
			g.bonusBunkers = Prefabs.BonusBunkers;
		});
		Add<NetworkView>(managers, v => v.observed = game);
		Add<NetworkManager>(managers, n => n.s3Menu = S3Menu);
		Add<AudioSource>(managers);
		Add<SoundManager>(managers, s => s.soundFX = new[]
		{
			Clip("buttonClick"), Clip("lastTurret"), Clip("playerConnected"), Clip("spawnedBonus"),
			Clip("bigExplosion"), Clip("enemyDead"), Clip("hitArmour"), Clip("armourHit"), Clip("armourLow"),
			Clip("armourCritical"), Clip("directHit"), Clip("wellDone"),
		});
		Add<FPSCap>(managers);

		Music("__BGMusic", "bgMusic");
		Music("__MenuMusic", "menuMusic");
	}

	static void Music(string name, string clip)
	{
		GameObject go = Make(name);
		Add<AudioSource>(go, a => { a.clip = Clip(clip); a.loop = true; });
		Add<NullFollowCamera>(go);
	}

	// The demo slides: three pictures, then "Play The Demo" goes on to 01MainMenu.
	static void BuildDemo()
	{
		Texture2D[] screens = Texs("demo_screen1", "demo_screen2", "demo_screen3");
		GameObject go = Make("Demo", "Untagged", null, new Vector3(0.5f, 0.5f, 0));
		Add<GUITexture>(go, t => t.texture = screens[0]);
		Add<Demo>(go, d => { d.screens = screens; d.s3Skin = S3Menu; });
	}

	// The help pages: Next and Previous turn them on the GUITexture, Back goes to 01MainMenu.
	static void BuildHelpScreen()
	{
		Texture2D[] pages = Texs("help1", "help2", "help3");
		GameObject go = Make("HelpScreen", "Untagged", null, new Vector3(0.5f, 0.5f, 0));
		GUITexture tex = Add<GUITexture>(go, t => t.texture = pages[0]);
		Add<HelpScreen>(go, h => { h.helpTex = tex; h.helpGfx = pages; });
	}

	static void BuildRegoScreen()
	{
		Add<RegoScreen>(Make("RegoScreen"), r => { r.s3Menu = S3Menu; r.where = "01MainMenu"; });
	}

	static void BuildUserRegistration()
	{
		Add<UserRegistration>(Make("UserRegistration"), u => { u.skin = S3Menu; u.icon = Tex("rego_icon"); u.levelName = "01MainMenu"; });
	}

	// The GUI test screen: the skin's widgets, a toolbar, a cursor icon and two objects to drag.
	static void BuildGUITester()
	{
		Add<Camera>(Make("Main Camera", "MainCamera", null, Vector3.zero));
		GameObject gui = Make("GUITester");
		Add<GUITester>(gui, g => { g.mySkin = S3Menu; g.bgImg = Tex("guitester_bg"); });
		Add<Toolbar>(gui, t => { t.skin = S3Menu; t.icons = Texs("toolbar_one", "toolbar_two"); });
		Add<CursorIcon>(Make("CursorIcon"), c => c.depth = 10);
		GameObject follow = Make("FollowCube", "Untagged", null, new Vector3(-3, 0, 5));
		Add<BoxCollider>(follow);
		Add<ObjectFollowCursor>(follow);
		GameObject drag = Make("DragCube", "Untagged", null, new Vector3(3, 0, 5));
		Add<BoxCollider>(drag);
		Add<ClickAndDrag>(drag);
	}
}
