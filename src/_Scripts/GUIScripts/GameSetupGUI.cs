using UnityEngine;
 using System.Collections;


 [System.Serializable] 
 public class GameSetupGUI : MonoBehaviour 
 { 
 	public GUISkin s3Menu; 
 	public string textFieldString; 

 	public Rect tabContentRect;
 	public Rect playButtonPos; 
 	public Rect joinButtonPos; 
 	
 	public Rect userSettingsRect1; 
 	public Rect userSettingsRect2; 
 	public Rect arenaSetupRect1; 
 	public Rect arenaSetupRect2; 
 	public Rect arenaSetupRect3; 
 	public Rect arenaSetupRect4; 
 	public Rect toggleRect1; 
 	public Rect toggleRect2; 
 	public Rect modeBtnOne; 
 	public Rect modeBtnTwo; 
 	public Rect fbTxtAreaRect; 
 	public Rect nwScrollCntRect; 
 	public Rect nwScrollRect; 
 	public Rect clientSetupRect; 
 	public Rect clientSetupRect2; 	
 	
 	public Rect logoWidgetRect;
 	public Rect blankBtnRect1; 
 	
 	public Rect tauntBtnRect; // set Y to 9
 	public Rect setupBtnRect; // set setup tab positions, y = 123
 	public Rect optBtnRect; 
 	public Rect quitBtnRect; 
 	public Rect hsBtnRect; 
 	public Rect rankBtnRect; 
 	public Rect nextBtn; 
 	public Rect prevBtn; 
 	
 	public Rect fbTxtRect; // set feedback label position
 	public Rect fullWindow; // set the whole menu box position	
 	public Texture2D mainBGPic; // background 512x512
	
 	public Texture2D[] tabOverlays; // tab overlay images 512x512
 	
 	public Texture2D nwIcon; // notification top left icon.
 	
 	public Texture2D[] slotsGUIBG; // Slots turrets, roll room background
 	public Texture2D[] slotIcons; // the r,g,b human and cpu turret icons
 	
 	public Rect slotHAddRect; // where Human(p) 'Add' button
 	public Rect slotHSubRect; // where Human(p) 'Remove' button
 	public Rect slotCAddRect; // Cpu(c) Add'
 	public Rect slotCSubRect; // Cpu(x) 'Remove'	
 	
 	public Rect slotIconRect; // where to start displaying roll
 	/// <summary>
 	/// X offset between roll icons: icon i sits at slotIconRect.x + 40 * i.
 	/// </summary>
 	public int slotIconRectOS = 40; // X Offset for next roll
 	
 	public Rect slotHLabelRect; // where to show human label number
 	public Rect slotCLabelRect; // where to show cpu label number
 	public Rect slotTooltipRect; // label to display tooltip on
 	
 	// MODE: HIGH SCORES
 	public Rect statsRect; // where to display stats screen for game
 	
 	// MODE: IN GAME MENU
 	public Rect optionsBoxRect; // options menu in-game
 	
 	// DISPLAY SETUP
    private System.Collections.ArrayList slotUsed = new System.Collections.ArrayList();
	/// <summary>
	/// Counts occupied slots (human plus CPU), not the length of slotUsed.
	/// </summary>
	private int slotsUsed = 0;
	/// <summary>
	/// Indexes of freed slots, reused last in, first out.
	/// </summary>
	private System.Collections.ArrayList slotsEmpty = new System.Collections.ArrayList();
	
	// DISPLAY CREATE GAME
	public Rect sideBarButtonOne = new Rect(20f, 20f, 500f, 400f);
	
	// DISPLAY JOIN GAME
	public Rect sideBarButtonTwo = new Rect(20f, 20f, 500f, 400f);
	public Rect selGridRect = new Rect(0f, 0f, 0f, 0f);
	public Rect scrollViewRect = new Rect(5f, 70f, 100f, 30f);
	public Rect scrollTextArea = new Rect(0f, 0f, 400f, 400f);
	public Vector2 scrollViewVector = Vector2.zero;
	
    // MODE: WIZARD
    public GameObject[] turrets; // contains cpu control prefabs, used in wizard
 	public int maxWizardSteps = 5; // changes wf2split to 5 pages
 	public int clientWizLastStep = 2; // what page count is the last in the client steps?

 	public Texture2D[] buttonIcons; // icons to use in wizard mode
 	public Rect toolTipRect; // where to display tooltips here

 	// OTHER VARS
 	int lastSelectedCPUNum = 0; // used for finding last selected value
	int lastSelectedPlayerNum = 0; // used for finding last selected value
	bool doneOnce = false;
	Texture2D myFlagTexture; // flag texture which we pass to the network logic
	NetworkManager networkLogic; // main TW_Net controlling script
	
	string clickerTxt1; // text from the first left/right click tab button
	string clickerTxt2; // ..second
	string clickerTxt3; // ..third
	string clickerTxt4; // ...fourth
		
	string[] modeDescriptions = {"Fight against the clock. More players less time. Kill enemies to get more time. But don't hit each other or you will lose time!",
		"Simple: Kill or be killed!"}; // text to display for what gametype is ...
		
    string innerText = "Select a turret to get specs"; // text to display in the specs area of the wizard screen
 	string btnName; // label of the start button, single or multiplayer
 	string btnMsg; // tooltip of the start button
 	string gameModeText;
 	bool mainSetup = true; // should we draw the main form?
 	bool notGotHS = true; // have we got highscores?
 	bool notGotRANK = true; // have we got player ranks?
	Vector2 scrollPosition = Vector2.zero; // position the scrollview at here
 	string fbWANText = string.Empty; // feedback message for NAT checking
 	string fbWANText2 = string.Empty; // feedback message for NAT checking 2
	int numCPUsAllowed; // a number to dynamically set gui display for numbers
 	int nextPrevBtns = 0; // whether to display next prev buttons, 0 = prev and next, 1 = just get one direction
 	bool doneProbing = false; // have we checked NAT capability yet?
 	bool networkError = false; // are we limited to LAN or Peer Servers only
 	bool filterNATHosts = false; // if we're NAT incapable, filter out host which are trying to use Nat on that connection
 	bool probingPublicIP = false;
	UnityEngine.ConnectionTesterStatus natCapable = UnityEngine.ConnectionTesterStatus.Undetermined; // hold the state of natcap test
	
	string availServerInfo; // string to display how many servers exist with TW_MP
	bool quitDialog = false; // do we need to display a check dialog over all the rest
 	/// <summary>
 	/// Overwritten in Awake with maxInGameSlots.
 	/// </summary>
 	int maxSlots = 10; // hold how many slots can fit within the specified damn rect
 	int demoClicks = 0;
 	Texture2D tabOverlay; // which tab overlay do we want to show from the two union tabs?
	string whichHS = "highscores"; // Edited by tabs, so we can control which id to send to the hs loader
	float probeTimer = 0.0f; // setup a timer on the connection tester logic
	float timerDoProbeAgain = 0f;
	string alertText = string.Empty; // text to display when an alert is fired in dialog
 	bool showAlert = false; // display the alert dialog
 	bool showPWAlert = false; // show password alert dialog?
 	/// <summary>
 	/// Not read in this file; DisplaySetup resets it to false.
 	/// </summary>
 	bool clientReqPW = false; // control the max players parameter dynamically when finding a connection and setting up di togs
 	int pwPort; // for hosts which require a password we store their port for when the player submits a password
 	string[] pwIP; // for hosts which require a password we store their host IP for when the player submits a password
 	bool optionsTabbing = false; // control optionbox tab 
 	string optionsTitle = "Set in-game options"; // tabs

	/// <summary>
	/// Order matters here. networkLogic must be found before DisplaySetup writes to it, and
	/// DisplaySetup loads prefs before SetupOpponentsArray reads the player counts. A __Managers
	/// object carrying a NetworkManager is required.
	/// </summary>
	public void Awake() {
		SoundManager.instSM.PlayMenuAudio(); // play audio	
		GameObject networkObj = GameObject.Find("__Managers");
		networkLogic = (NetworkManager)networkObj.GetComponent(typeof(NetworkManager));		
		optionsBoxRect = new Rect(-2f, 42f, 462f, 200f);
		toolTipRect = new Rect(22f, 426f, 450f, 30f);
		modeBtnOne = new Rect(100f, 80f, 128f, 128f);	
		modeBtnTwo = new Rect(250f, 80f, 128f, 128f);
		playButtonPos = new Rect(322f, 441f, 180f, 40f);
		joinButtonPos = new Rect(142f, 441f, 175f, 40f);
		// Anchored to the bottom left using the screen height at Awake time only. The same holds
		// for the rect below.
		logoWidgetRect = new Rect(0, Screen.height - 256, 256, 256);
		blankBtnRect1 = new Rect(0, Screen.height - 64, 64, 64);
		tabContentRect = new Rect(30f, 146f, 480f, 350f);
		userSettingsRect1 = new Rect(0f, 20f, 500f, 70f);
		userSettingsRect2 = new Rect(0f, 65f, 500f, 70f);
		arenaSetupRect1 = new Rect(0f, 110f, 500f, 70f);
		arenaSetupRect2 = new Rect(0f, 154f, 500f, 70f);
		arenaSetupRect3 = new Rect(0f, 198f, 500f, 70f);
		arenaSetupRect4 = new Rect(0f, 105f, 512f, 128f);
		setupBtnRect = new Rect(19f, 123f, 140f, 32f);
		tauntBtnRect = new Rect(65f,  9f, 32f, 32f);
		optBtnRect = new Rect(161f, 123f, 105f, 35f);
		quitBtnRect = new Rect(19f, 441f, 72f, 45f);
		hsBtnRect = new Rect(352f, 123f, 150f, 35f);
		rankBtnRect = new Rect(272f, 123f, 80f, 35f);
		toggleRect1 = new Rect(0f, 110f, 500f, 30f);
		toggleRect2 = new Rect(0f, 150f, 500f, 30f);
		fbTxtAreaRect = new Rect(0f, 70f, 460f, 50f);
		fbTxtRect = new Rect(180f, 460f, 400f, 30f);
		nwScrollCntRect = new Rect(0f, 0f, 440f, 1000f);
		nwScrollRect = new Rect(0f, 105f, 460f, 140f);
		clientSetupRect = new Rect(0f, 110f, 470f, 300f);
		clientSetupRect2 = new Rect(0f, 38f, 470f, 300f);
		nextBtn = new Rect(358f, 270f, 100f, 20f);
		prevBtn = new Rect(1f, 270f, 100f, 20f);
		
		// betwen 800 and 540 in width (height 430+ at least)
		slotHAddRect = new Rect(10f, 7f, 22f, 18f);
 		slotHSubRect = new Rect(90f, 7f, 22f, 18f);
 		slotCAddRect = new Rect(355f, 60f, 22f, 18f);
 		slotCSubRect = new Rect(435f, 60f, 22f, 18f);
 		// roll stuff
 		slotIconRect = new Rect(15f, 27f, 40f, 30f);
 		slotHLabelRect = new Rect(33f, 11f, 60f, 20f);
 		slotCLabelRect = new Rect(388f, 64f, 60f, 20f);
 		slotTooltipRect = new Rect(15f, 65f, 300f, 20f); // where to show a tooltip?
	 	tauntBtnRect = new Rect(65f,  9f, 32f, 32f);
	 	statsRect = new Rect(260f, 20f, 200f, 265f);
	 	
	 	// maxSlots equals maxInGameSlots, the roll length SetupOpponentsArray builds. This keeps
	 	// the add buttons' indexes in range.
	 	maxSlots = Game.inst.maxInGameSlots; // set this var via the global script saved var
	 	tabOverlay = tabOverlays[0]; // default
		DisplaySetup(); // reset vars
		GUITurretChanger(); // set default turret to match the paint skins		
		
		// retrieve the list of host.
		if ((Game.inst.isLAN == false) || (Game.inst.isClaytons == false)) MasterServer.ClearHostList();
		if ((Game.inst.isLAN == false) || (Game.inst.isClaytons == false)) MasterServer.RequestHostList(networkLogic.gameIDName);
		
		// Setup full window box placement
		if (Screen.width < 800) fullWindow = new Rect((Screen.width * 0.5f) - 266, (Screen.height * 0.5f) - 236, 512, 512);
		else fullWindow = new Rect((Screen.width * 0.5f) - 380, (Screen.height * 0.5f) - 256, 512, 512);
		SetupOpponentsArray(); // workout what opponents to display first
	}
	

	public void Start() {
		// The menu runs at normal speed, so any other timeScale is set back to 1.
		if (Time.timeScale != 1.0f) Time.timeScale = 1.0f; //fix time issue
	}
	
	/// <summary>
	/// While an internet multiplayer game is being set up, a fresh TestOurConnection starts every
	/// frame until a result is final or 8 seconds of probing pass. Each coroutine adds that frame's
	/// deltaTime before its first yield, so probeTimer tracks elapsed probing time. LAN and single
	/// player never probe.
	/// </summary>
	public void Update() {
		if ((Game.inst.isLAN == false && Game.inst.isClaytons == false) && doneProbing == false)
		{
		  if (probeTimer < 8) {
		   StartCoroutine(TestOurConnection()); // do the connection test
		  }
		  else if (probeTimer >= 8) 
		  { 
			// After 8 seconds without a final result the menu stops waiting and treats the network
			// as failed. This swaps the Join button for Test Network.
			doneProbing =  true; // only do this once
			networkError = true; // set the netError to true, display join games
		  }
		}
	}
	
	/// <summary>
	/// Draw order: full-window background, then the top buttons, play buttons, tab content and
	/// tooltip inside the groups, then the tab overlay on top. Dialogs are drawn last as windows.
	/// </summary>
	public void OnGUI() {
	 if (Game.inst.displayGUI == true) 
	 { // only show us menus when we want, rather than in-game, save on CPU%
	  GUI.skin = this.s3Menu;
	  GUI.Box(logoWidgetRect,string.Empty, "logo"); // logo clip
	  if (GUI.Button(blankBtnRect1, string.Empty, "blankbutton")) { // blank button, to go to the games site
 		SoundManager.instSM.PlayMenuSoundFX("buttonClick");
 	   	Application.OpenURL("http://games.example/");
 	  }
	  
	  // MAIN GUI
	  if (mainSetup) { // if we're setting up
	 	GUI.Box(fullWindow ,mainBGPic, "blankbox");
	 	// Every rect inside this group is relative to fullWindow. tabContentRect nests a second
	 	// level, so tab screens use coordinates relative to both.
	 	GUI.BeginGroup(fullWindow);
	 	DoTopButtons(); // set the top menu bar		
	    // Internet games wait for the probe: the play buttons appear only once doneProbing or
	    // networkError is set.
	    if (Game.inst.isLAN || Game.inst.isClaytons) DoPlayButtons(); // lan games are fine no NAT stuff
	    else if (!doneProbing && !networkError) GUI.Label(fbTxtRect, "Verifying Network Ability...", "labelmed");
		else DoPlayButtons(); // no lan, so let's do Play Game, as we've been through the NAT puncthrough above.
		// Tab content comes after the play buttons because DoGameSettings reads the btnName that
		// DoPlayButtons sets in the same pass.
		GUI.BeginGroup(tabContentRect);
		switch(Game.inst.menuState) {
			case "setup": DoGameSettings(); break;
			case "join": DoClientSettings(); break;
			case "enemies": DoEnemiesToBattle(); break;
			case "server": DoServerSettings(); break;
			case "ranks" : DoRanksGUI(); break;
			case "highscores" : DoHighScoresGUI();  break;
			case "gamescore" : DoGameScoreGUI(); break;
			case "prefs" : DoOptionsGUI(); break;
			case "taunts" : DoTauntEditor(); break;							
		}
		GUI.EndGroup();
		// Drawn after the tab content so GUI.tooltip holds the hover text of the controls just
		// drawn. The highscores screen skips it.
		if (Game.inst.menuState != "highscores") GUI.Label(toolTipRect, GUI.tooltip, "labelsml");
 	 	GUI.EndGroup();
	 	// Drawn after EndGroup at full-window coordinates so the overlay covers the whole menu on
	 	// top of its contents.
	 	GUI.Box(fullWindow, tabOverlay, "blankbox");
	  }	
	  // END MAIN GUI
	  
	  // Dialogs
	  if (quitDialog == true) Game.inst.largeDialog = GUI.Window(0, Game.inst.largeDialog, id => DoQuitDialog(), "Quit Turret Wars?"); // moveable dialog
	  if (showAlert) GUI.Window(1, new Rect(Screen.width/2-250, Screen.height/2-120,500,220), id => DoAlertDialog(), "Alert!");
	 }
	}
	
	// SETUP DISPLAY
	public void DisplaySetup () {
		Game.inst.cpuTargetStateTracker.Clear();
		clientReqPW = false;
		Screen.showCursor = true; //seems to remove a completely random mysterious bug when cursor sometimes fails to appear.
		Screen.lockCursor = false;
		Game.inst.gamePaused = false; // if game abonodoned, turns off pause
		Game.inst.CheckOrSavePrefs("load");
		// demoClicks mirrors the loaded human count, so a saved human blocks a further demo add.
		demoClicks = Game.inst.pprefsNumberPlayers; // set this so hard coded stuff works
		clickerTxt1 = Game.inst.turretNames[0]; // wheel clicker text var 
		// Relies on the loaded pbsCastShadows being a valid index into shadowTypes.
		clickerTxt2 = Game.inst.shadowTypes[Game.inst.pbsCastShadows]; // our shadow settings
		clickerTxt3 = Game.inst.levels[0];
		Game.inst.pprefsWhichLevel = 0; // Force Canyons to be our level to play
		Game.inst.pprefsWhichTurret = 0; // default
		clickerTxt4 = Game.inst.gameDifficulties[0];
		Game.inst.pprefsGameDifficulty = 1;
		networkLogic.boxText = "Waiting for Clients to Join...\n"; // show in gui's waiting window
		networkLogic.boxText2 = "Waiting For Server To Begin The Game... \n"; // show in gui's waiting window
		networkLogic.serverWaiting = false; // set this, so during re-setups, we don't get fucked server logic
		networkLogic.clientWaiting = false; // and this.
		networkLogic.connectionCount = 1;
		networkLogic.playerCount = 0;
		networkLogic.servedGameStarted = false;
		networkLogic.connectedToServer = false;
		networkLogic.showDisconnect = false;
		Game.inst.beginPlay = false; // game finished setup or exited game, so is machine turret droppping
		Game.inst.cpuTurretCount = 0; // reset these so the reload works
		Game.inst.playerTurretCount = 0;
		Game.inst.displayGUI = true; // back to menu attract mode		
		Game.inst.gameOver = false; // Default for game over state is FALSE
		Game.inst.endGame = false; // end game and go to dialogs
		Game.inst.playerIsDead = false;
		Game.inst.endGameDialog = false; // show the dialogs
		Game.inst.projectileInFlight = false;
		Game.inst.animateCamera = false; // just in case the last game got exited whilst cam was animating
		Game.inst.endGameDialogMode = 0; // was dead
		Game.inst.waitngToStart = true; // override the wait to start false from game abandoning
		fbWANText = string.Empty;
		fbWANText2 = string.Empty;
		Game.inst.runGameTimer = false;
		Game.inst.pprefsMainCamFollow = true;
		
		// Returning with menuState "gamescore" keeps the score screen and shows overlay 3, so
		// tabOverlays needs at least four entries.
		if (Game.inst.menuState != "gamescore") { // make sure we don't wipe the hs variable if we just dont Exited game (i.e.. not clicked back to Menu)
		 Game.inst.menuState = "setup"; // default is game settings page
		 notGotHS = true; // for the hs/ranks GUIs, check if we have got them
		 tabOverlay = tabOverlays[0];
		}
		else {
		 tabOverlay = tabOverlays[3];
		 notGotHS = true;
		}
	}
	// END SETUP DISPLAY
	
	
	// ----------------------------------------------------------------
	// MODE: CREATE GAME
	// ----------------------------------------------------------------
	void DoGameModeScreen() {
		GUI.Label(new Rect(0f, 16f, 480f, 30f), "Select Your Game Mode");
		GUI.Label(new Rect(0f, 36f, 480f, 60f), "Join a game from the server list\nCreate a new game", "labelsml");
		if (GUI.Button(modeBtnOne, new GUIContent(buttonIcons[1], "Create A Game"))) Game.inst.menuState = "create";
		if (GUI.Button(modeBtnTwo, new GUIContent(buttonIcons[0], "Join A Game"))) Game.inst.menuState = "join";
		ShowAvailableServersInfo();
		GUI.Label(new Rect(0f, 230f, 480f, 60f), availServerInfo, "labelsml");
	}
		
	// TOP MENU BUTTONS FOR ALL MAIN SETUP TABS	
	void DoTopButtons() {
	 if (GUI.Button(setupBtnRect, "Game Setup", "lefttab")) { // default
	 	SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	 	Game.inst.menuState = "setup";
	 	notGotHS = true;
	 	tabOverlay = tabOverlays[0];
	 }
	 if (GUI.Button(optBtnRect, "Options", "righttab")) {
	  	SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	  	Game.inst.menuState = "prefs";
	  	notGotHS = true;
	  	tabOverlay = tabOverlays[1];
	 }
	 if (GUI.Button(rankBtnRect, "Ranks", "lefttab")) {
	  	SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	  	Game.inst.menuState = "ranks";
	  	notGotRANK = true;
	  	tabOverlay = tabOverlays[2];
	  }
	  if (GUI.Button(hsBtnRect, "HighScores", "righttab")) { // tab skin
	 	SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	 	Game.inst.menuState = "highscores";
	 	whichHS = "highscores"; // edit global var so that display loads it via HTTP on change
	 	notGotHS = true; // just incase someone clicks it while it's all gettin setup.
	 	tabOverlay = tabOverlays[3];
	  }
	  if (GUI.Button(quitBtnRect, "Quit", "playbuttonsml")) {
	  	SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	  	quitDialog = true; // show the game exit dialog
	  	// Hides the main GUI so only the quit dialog is drawn.
	  	mainSetup = false; // hide the rest of the GUI
	  }
	}
	
	// GAME SETTINGS DISPLAY		
	void DoGameSettings() { 
	 GUI.BeginGroup (userSettingsRect1);
      GUI.Label(new Rect(0f, 8f, 100f, 30f), "Name:", "labelmed");
      Game.inst.pprefsUserName = GUI.TextField (new Rect (102, 0, 305, 38), Game.inst.pprefsUserName);
     GUI.EndGroup();
     
     // TAUNT EDITOR
	 if (GUI.Button(tauntBtnRect, new GUIContent(string.Empty, "Set your in-game instant messages"), "tauntbtn")) {
	   SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
	   Game.inst.menuState = "taunts";
	 }
	 
	 GUI.BeginGroup (userSettingsRect2);
	  GUI.Label(new Rect(0f, 8f, 150f, 30f), "Turret:", "labelmed");
      // button left for turret type
      if (GUI.Button(new Rect(150, 0, 32, 38), string.Empty, "clickerbtnlft")) { // user has got target designation wrong and needs to scroll
      SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
      }
      if (GUI.Button (new Rect(378, 0, 32, 38), string.Empty, "clickerbtnrgt")) { // user has got target designation wrong and needs to scroll
      SoundManager.instSM.PlayMenuSoundFX("buttonClick");		
      }
      GUI.Label(new Rect(183, 0, 195, 38), clickerTxt1, "clickertxtarea");
     GUI.EndGroup();
     
     // ENVIRONMENT AND ENEMIES
     GUI.BeginGroup (arenaSetupRect1);
	  GUI.Label(new Rect(0f, 8f, 150f, 30f), "Environment:", "labelmed");
      // clicker left for turret type
      if (GUI.Button(new Rect(150, 0, 32, 38), string.Empty, "clickerbtnlft")) { // user has got target designation wrong and needs to scroll
      SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
      }
      if (GUI.Button (new Rect(378, 0, 32, 38), string.Empty, "clickerbtnrgt")) { // user has got target designation wrong and needs to scroll
      SoundManager.instSM.PlayMenuSoundFX("buttonClick");		
      }
      GUI.Label(new Rect(183, 0, 195, 38), clickerTxt3, "clickertxtarea");
	 GUI.EndGroup();
     GUI.BeginGroup (arenaSetupRect2);
	  GUI.Label(new Rect(0f, 8f, 150f, 30f), "Difficulty:", "labelmed");
      // button left for turret type
      if (GUI.Button(new Rect(150, 0, 32, 38), string.Empty, "clickerbtnlft")) { // user has got target designation wrong and needs to scroll
      SoundManager.instSM.PlayMenuSoundFX("buttonClick");
      }
      if (GUI.Button (new Rect(378, 0, 32, 38), string.Empty, "clickerbtnrgt")) { // user has got target designation wrong and needs to scroll
      SoundManager.instSM.PlayMenuSoundFX("buttonClick");		
      }
      GUI.Label(new Rect(183, 0, 195, 38), clickerTxt4, "clickertxtarea");
     GUI.EndGroup();
    GUI.BeginGroup (arenaSetupRect3);
	  GUI.Label(new Rect(0f, 8f, 150f, 30f), "Enemies:", "labelmed");
	  string numEnemies = Game.inst.pprefsCPUOpponents + " CPU  " + Game.inst.pprefsNumberPlayers + " Human";
	  GUI.Label(new Rect(150, 8, 250, 30), numEnemies, "labelmed");
      // clicker to set Num Players
      if (GUI.Button(new Rect(315, 0, 90, 38), new GUIContent("Change", "Set how many enemies to fight against in your game."))) Game.inst.menuState = "enemies"; // set in the ROLL display. so we pickup the empty details
     GUI.EndGroup();
     // Advanced server settings are offered only for multiplayer, which depends on btnName from
     // DoPlayButtons.
     if (btnName == "Start A MP Game") { // changed to be optional
      if (GUI.Button(new Rect(0f, 250f, 460f, 30f), new GUIContent("Advance Server Settings (Optional)", "To set advance (and optional) features for a game server"))) Game.inst.menuState = "server"; // set in the ROLL display. so we pickup the empty details
     }
	}
	// END GAME SETTINGS DISPLAY
	
	
	// OPTIONS DISPLAY
	void DoOptionsGUI() {
		GUILayout.Space(15);
		GUILayout.BeginHorizontal();
		if(GUILayout.Button(new GUIContent("In Game", "Set in-game options"),"lefttab2",GUILayout.Width(230))) {
			optionsTabbing = false;
			optionsTitle = "In Game Options";
			SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	    }
	    if(GUILayout.Button(new GUIContent("Performance", "Tweak various performance settings to match your hardware's abilities"),"righttab2",GUILayout.Width(230))) {
			optionsTabbing = true;
			optionsTitle = "Performance Settings";
			SoundManager.instSM.PlayMenuSoundFX("buttonClick");			
		 }			
		GUILayout.EndHorizontal();
		GUI.Box(optionsBoxRect, optionsTitle, "optionsheader");
		GUILayout.Space(15);
			
		if (!optionsTabbing) { // display options
			 Game.inst.pbsShowFPS = GUILayout.Toggle(Game.inst.pbsShowFPS, "Show FPS Counter", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 Game.inst.pprefsUseMouse = GUILayout.Toggle(Game.inst.pprefsUseMouse, "Control Turret With Mouse", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 Game.inst.pprefsShowHit = GUILayout.Toggle(Game.inst.pprefsShowHit, "Pause After Projectile Hit", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 Game.inst.pbsCanSFX = GUILayout.Toggle(Game.inst.pbsCanSFX, "Play Sound Fx", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 Game.inst.pbsCanBGMusic = GUILayout.Toggle(Game.inst.pbsCanBGMusic, "Play Background Music", GUILayout.Width(300));
			 // The music toggle takes effect at once, starting or stopping the menu audio.
			 if (GUI.changed) {
				SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
				if (Game.inst.pbsCanBGMusic) SoundManager.instSM.PlayMenuAudio();
				else SoundManager.instSM.StopMenuAudio();
			 }
		}
		else { // performance settings
			 Game.inst.pbsCapFPS = GUILayout.Toggle(Game.inst.pbsCapFPS, "Cap CPU % Utilisation", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 Game.inst.pbsPrettyWater = GUILayout.Toggle(Game.inst.pbsPrettyWater, "Use Beautiful Water FX", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 Game.inst.pbsSmokeAndFire = GUILayout.Toggle(Game.inst.pbsSmokeAndFire, "Display Smoke And Fire", GUILayout.Width(300));
			 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");	
			 GUILayout.BeginHorizontal();
				 Game.inst.pbsMotionBlur = GUILayout.Toggle(Game.inst.pbsMotionBlur, "Motion Blur", GUILayout.Width(200));
				 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");
				 Game.inst.pbsGlow = GUILayout.Toggle(Game.inst.pbsGlow, "Glow/Bloom", GUILayout.Width(200));
				 if (GUI.changed) SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		     GUILayout.EndHorizontal();
			 GUILayout.Space(6);  	
			 GUILayout.BeginHorizontal();
				 GUILayout.BeginVertical(); GUILayout.Space(12);
				 GUILayout.Label("Shadows: ", "labelmed");  			  	
				 GUILayout.EndVertical();
				 if (GUILayout.Button(string.Empty, "clickerbtnlft")) {
					SoundManager.instSM.PlayMenuSoundFX("buttonClick");
				 	// The shadow clicker wraps. With three types, left from 0 goes to 2 and right
				 	// from 2 goes to 0. pbsCastShadows must stay a valid index into shadowTypes.
				 	if (Game.inst.pbsCastShadows > 0) 
				  	{
				 	 Game.inst.pbsCastShadows--;
				 	 clickerTxt2 = Game.inst.shadowTypes[Game.inst.pbsCastShadows];
				 	}
				 	else 
				 	{
				 	 Game.inst.pbsCastShadows = Game.inst.shadowTypes.Length-1;
				 	 clickerTxt2 = Game.inst.shadowTypes[Game.inst.pbsCastShadows];
				 	}
				 }
    			 GUILayout.Label(clickerTxt2, "clickertxtarea", GUILayout.Width(80));
			     if (GUILayout.Button(string.Empty, "clickerbtnrgt")) {
			        SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		  		 	if (Game.inst.pbsCastShadows < Game.inst.shadowTypes.Length -1) 
				  	{
				 	 Game.inst.pbsCastShadows++;
				 	 clickerTxt2 = Game.inst.shadowTypes[Game.inst.pbsCastShadows];
				 	}
				 	else 
				 	{
				 	 Game.inst.pbsCastShadows = 0;
				 	 clickerTxt2 = Game.inst.shadowTypes[Game.inst.pbsCastShadows];
				 	}
		  		 }
			 GUILayout.FlexibleSpace();
			 GUILayout.EndHorizontal();		
			 
		}	
		
		if (GUI.Button(new Rect(200, 250, 250, 30), "Save and Return")) {
		 	Game.inst.menuState = "setup";
		 	Game.inst.CheckOrSavePrefs("save");
		 	tabOverlay = tabOverlays[0];
		 	// CapCPU runs after saving so the frame cap follows the new pbsCapFPS.
		 	Game.inst.CapCPU(); // update the frame rate lock
		}
	 
		GUILayout.FlexibleSpace();

		
	}
	// END OPTIONS DISPLAY
	
	
	// CLIENT SETTINGS DISPLAY
	public void DoClientSettings() {
	 string wanLanText = null;
	 string wanLanLabelTxt = null;
	 if (Game.inst.isLAN == false) {
		wanLanText = "Switch To Local/LAN Game";
		wanLanLabelTxt = "Join An Internet PEER TO PEER Game";
	  } else {
		wanLanText = "Switch To Internet Games";
		wanLanLabelTxt = "Join a Local/LAN Game";	  	
	  }		
	  GUI.Label(new Rect(0f, 16f, 480f, 30f), wanLanLabelTxt, "labelmed");
	  if (Game.inst.isLAN == false)
	  {// START INET
	   GUI.BeginGroup(clientSetupRect2);
	    GUILayout.Label(fbWANText, "labelsml");
		GUILayout.Space(5);
		if (Network.peerType == NetworkPeerType.Disconnected) {
			GUILayout.BeginHorizontal();			
			// A refresh also fires automatically once hostListRefreshTimeout seconds pass since
			// the last request. Either way, lastHostListRequest restarts that timer.
			if (GUILayout.Button("Refresh Server List", GUILayout.Width(280)) || Time.realtimeSinceStartup > networkLogic.lastHostListRequest + networkLogic.hostListRefreshTimeout) {
				SoundManager.instSM.PlayMenuSoundFX("buttonClick");
				MasterServer.RequestHostList(networkLogic.gameIDName);
				networkLogic.lastHostListRequest = Time.realtimeSinceStartup;
			}
			GUILayout.EndHorizontal();
			GUILayout.Space(10);
			scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.Width(460), GUILayout.Height(100));
			HostData[] data = MasterServer.PollHostList();
			// If game name act's as a filter the emtpy list is suitable for it
			if (data.Length == 0)  GUILayout.Label("There is currently no one hosting any peer to peer games.\nPlease wait or come back later.", "labelsml");
			for (var i = 0; i < data.Length; i++) {
			  GUILayout.BeginHorizontal();
				// When this machine cannot do punchthrough, hosts needing NAT are skipped and
				// leave an empty row.
				if (!filterNATHosts || !data[i].useNat) {
				 string hostInfo;
				 hostInfo = "*";
				 // A bullet marks a password-protected host and an asterisk marks an open one.
				 if (data[i].passwordProtected) hostInfo = "•";
				 GUILayout.Label(hostInfo, "labelsml");
				 GUILayout.Space(3);		
				 string hostInfo2;
				 hostInfo2 = data[i].connectedPlayers + "/" + data[i].playerLimit;
				 GUILayout.Label(hostInfo2, "labelsml");
				 GUILayout.Space(4);
				 GUILayout.Label(data[i].comment, "labelsml");
				 GUILayout.Space(3);
				 GUILayout.FlexibleSpace();
				 if (GUILayout.Button("Join")) {
					// The host's NAT setting is copied before connecting so the connection uses
					// the same method.
					Network.useNat = data[i].useNat;
					if (Network.useNat) fbWANText2 = "Using Nat punchthrough to connect";
					else fbWANText2 = "Connecting directly to host";
				    Game.inst.GameStartLogic();
				    string serverPassword = string.Empty;
				  	// A password is sent only when the player's own server-password pref is on and
				  	// non-empty.
				  	if (Game.inst.pprefsServerReqPW == true && Game.inst.pprefsServerPW != string.Empty) serverPassword = Game.inst.pprefsServerPW;
				  	Network.Connect(data[i].ip, data[i].port, serverPassword);
				    fbWANText = string.Empty;
				    fbWANText2 = string.Empty;
				    Game.inst.displayGUI = false;
				    networkLogic.clientWaiting = true;
				 }
				}
			  GUILayout.EndHorizontal();
			}
		GUILayout.EndScrollView();
		}
		GUI.EndGroup();
	   
	  }// END INET
	  else {// START LAN
	   GUI.Label(new Rect(0f, 36f, 460f, 60f), "Please enter the IP address of the computer (SERVER) you are connecting to as a client", "labelsml");
		GUI.BeginGroup (fbTxtAreaRect);
			GUI.Label(new Rect(0f, 8f, 120f, 30f), "IP Address:", "labelmed");
		    Game.inst.pprefsIP = GUI.TextField (new Rect (125, 0, 300, 38), Game.inst.pprefsIP);
		GUI.EndGroup ();
		GUILayout.Space(130);
	    if (GUI.Button(new Rect(127, 120, 295, 38), "Connect To Server")) {
			if (Network.peerType == NetworkPeerType.Disconnected) {	
			 Network.Connect (Game.inst.pprefsIP, networkLogic.remotePortLAN);
			 Game.inst.displayGUI = false;
			 networkLogic.clientWaiting = true;			 
			 // The IP is saved only after a connect attempt made while disconnected.
			 PlayerPrefs.SetString("pprefsIP", Game.inst.pprefsIP);
			}
	    }	
	  }
	  GUILayout.FlexibleSpace();
	  if (GUI.Button(new Rect(0f, 245f, 460f, 30f), new GUIContent(wanLanText, "Toggle to look for games over the internet or direct connection over a LAN"))) {
	     if (Game.inst.isLAN == true) Game.inst.isLAN = false;
	     else {
			// Switching to LAN clears useNat so later LAN connections go direct.
			Network.useNat = false; // lan game wont need nat at all
	        Game.inst.isLAN = true;
	     }
	  }
	}
	// END CLIENT SETTINGS
	
	
	// ENEMIES TO BATTLE
	public void DoEnemiesToBattle() {
	 GUI.Label(new Rect(0f, 16f, 480f, 30f), "Number Of Enemies To Battle", "labelmed");
	 GUI.Label(new Rect(0f, 36f, 480f, 60f), "Please select how many opponents you would like to battle against.\nThese can be human or CPU or combination of both.\n(DEMO limited to 1 human opponent only)\nIf you select at least ONE human opponent then the game is MULTIPLAYER!", "labelsml");
	 GUI.Label(new Rect(0f, 90f, 500f, 70f), "Opponents:", "labelmed"); 
	 GUI.Box(arenaSetupRect4, slotsGUIBG[0], "blankbox");
     GUI.BeginGroup (arenaSetupRect4);
     string pipe = null;
     int key = 0;
	 int maxAllowed = 0;
     GUI.Label(slotHLabelRect, "Human", "labelmed");
	 GUI.Label(slotCLabelRect, "CPU", "labelmed");
	 if (GUI.Button(slotHAddRect, new GUIContent("+", "Add a human opponent to the game"))) {
		SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		// A human add is accepted only while demoClicks is below 1, so one add per reset.
		// DisplaySetup starts demoClicks at the saved human count, so a saved count of 1 or more
		// blocks adding until a remove resets it.
		if (demoClicks < 1) {
		demoClicks++;
		if (slotsUsed < maxSlots) { // there is room to add
			 // With no recorded holes the occupied slots form an unbroken run from index 0, so
			 // index slotsUsed is the first free one. Otherwise the most recently freed hole is
			 // refilled first. The slotsUsed < maxSlots check keeps the index inside the roll.
			 if (slotsEmpty.Count == 0) slotUsed[slotsUsed] = "2";
		 	 else {
		 	  slotUsed[(int)slotsEmpty[(slotsEmpty.Count - 1)]] = "2";
		 	  slotsEmpty.RemoveAt((slotsEmpty.Count - 1));
		 	 }
		   // Humans get whatever slots the CPUs leave. With maxSlots 10 and 4 CPUs the human count
		   // is clamped to 6. The clamp runs after the increment, so the count can never pass that
		   // limit.
		   maxAllowed = maxSlots -  Game.inst.pprefsCPUOpponents; // setup what the max num players will be
		   Game.inst.pprefsNumberPlayers = Game.inst.pprefsNumberPlayers + 1;
		   slotsUsed = slotsUsed + 1;
	 	  Game.inst.pprefsNumberPlayers = Mathf.Clamp(Game.inst.pprefsNumberPlayers, 0, maxAllowed); // keep to reasonable values
		}
    	PlayerPrefs.SetInt("pprefsNumberPlayers", Game.inst.pprefsNumberPlayers);
		}
	 }
	 if (GUI.Button(slotHSubRect, new GUIContent("-", "Remove a human opponent from the game"))) {
		SoundManager.instSM.PlayMenuSoundFX("buttonClick");		
	   // Any press of remove reopens the single demo add, even when no human slot is found below.
	   if (!(demoClicks < 1))demoClicks = 0;
	   pipe = "2"; // we can only remove a human from the slots which we've put a human in
	   // LastIndexOf picks the rightmost human slot. A result of -1 means there is none, so the
	   // counts stay unchanged, but the count is still saved below.
	   key =  slotUsed.LastIndexOf(pipe);
	   if (key >= 0) {
		 slotUsed[key] = "0";
		 // The freed index goes onto slotsEmpty so the next add of either kind reuses it before
		 // growing the run.
		 slotsEmpty.Add(key);
		 Game.inst.pprefsNumberPlayers = Game.inst.pprefsNumberPlayers - 1; // remove player as we've just removed a Human Roll
		 if (slotsUsed > 0) slotsUsed = slotsUsed - 1;
	   }
	   PlayerPrefs.SetInt("pprefsNumberPlayers", Game.inst.pprefsNumberPlayers);
	 }
	 // Draws one icon per slot, each slotIconRectOS further right. With x 15 and offset 40, slot 9
	 // sits at x 375. slotUsed must hold at least maxInGameSlots entries, which
	 // SetupOpponentsArray provides.
	 for (var i = 0; i < Game.inst.maxInGameSlots; i++) {
		var myRect = new Rect(slotIconRect.x + (slotIconRectOS * i), slotIconRect.y, slotIconRect.width, slotIconRect.height);
		GUI.Box(myRect, slotIcons[int.Parse(slotUsed[i].ToString())]);
     }
	 if (GUI.Button(slotCAddRect, new GUIContent("+", "Add a CPU controlled opponent to the game"))) {
		SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		if (slotsUsed < maxSlots) { // there is room to add so do it.
			 if (slotsEmpty.Count == 0) slotUsed[slotsUsed] = "1"; // means there is no hole in the list, so make it
		 	 else {
		 	  slotUsed[(int)slotsEmpty[(slotsEmpty.Count - 1)]] = "1"; // we have a hole case where we've removed a Human or Cpu player from a GUI Slot roll
		 	  slotsEmpty.RemoveAt((slotsEmpty.Count - 1));
		 	 }
		   // CPUs get whatever slots the humans leave. With maxSlots 10 and 2 humans, CPUs clamp
		   // to 8.
		   maxAllowed = maxSlots -  Game.inst.pprefsNumberPlayers; // setup what the max num players will be
		   Game.inst.pprefsCPUOpponents = Game.inst.pprefsCPUOpponents + 1;
		   slotsUsed = slotsUsed + 1;
	 	  Game.inst.pprefsCPUOpponents = Mathf.Clamp(Game.inst.pprefsCPUOpponents, 0, maxAllowed); // keep to reasonable values
		}
    	// Saved on every press, even when the roll was full and nothing changed.
    	PlayerPrefs.SetInt("pprefsCPUOpponents", Game.inst.pprefsCPUOpponents);
	 }
	 if (GUI.Button(slotCSubRect, new GUIContent("-", "Remove a CPU controlled opponent from the game"))) {
		SoundManager.instSM.PlayMenuSoundFX("buttonClick");		
	   pipe = "1"; // we can only remove a cpu from the slots which we've put a cpu in
	   // Same as the human remove: the rightmost CPU slot is freed, and nothing changes when none
	   // exists.
	   key =  slotUsed.LastIndexOf(pipe);
	   if (key >= 0) {
		 slotUsed[key] = "0";
		 slotsEmpty.Add(key);
		 Game.inst.pprefsCPUOpponents = Game.inst.pprefsCPUOpponents - 1;
		 if (slotsUsed > 0) slotsUsed = slotsUsed - 1;
	   }
	   PlayerPrefs.SetInt("pprefsCPUOpponents", Game.inst.pprefsCPUOpponents);
     }
	 GUI.EndGroup();
	 
	 GUILayout.Space(200);
	 Game.inst.pprefsFillEmptyHumanSlots = GUILayout.Toggle(Game.inst.pprefsFillEmptyHumanSlots, "Fill Empty Human Slots with CPUs", GUILayout.Width(400), GUILayout.Height(30));

	 if (GUI.Button(new Rect(200, 255, 250, 30), "Save and Return")) {
		 Game.inst.menuState = "setup";
		 Game.inst.CheckOrSavePrefs("save");
	 }
	}
	// END ENEMIES TO BATTLE
	
	
	// FULL VERSION ONLY, SERVER SETTINGS DISPLAY
	public void DoServerSettings() {
	  GUI.Label(new Rect(0f, 16f, 480f, 30f), "Advance Server Settings (optional)", "labelmed");
	  GUI.Label(new Rect(0f, 36f, 480f, 60f), "A LAN server is used to accept direct connections over a LAN from clients.\nPlease only use this option if your server has no access to the internet.", "labelsml");
	  GUILayout.Space(60);
	  GUILayout.Space(10);
	  Game.inst.isLAN = GUILayout.Toggle(Game.inst.isLAN, "This will be a LAN Server", GUILayout.Width(400), GUILayout.Height(30)); // set for LAN server toggles
  	  if (GUI.Button(new Rect(200, 255, 250, 30), "Save and Return")) {
		 Game.inst.menuState = "setup";
		 Game.inst.CheckOrSavePrefs("save");
	  }
	  GUILayout.FlexibleSpace();
	}
	// END FULL VERSION SETTINGS
	
	
	// SHOW AVAIL SERVERS INFO
	public void ShowAvailableServersInfo() {
	  HostData[] data = MasterServer.PollHostList();
	  if (data.Length != 0) { // only run this if we've got some data in here
		HostData[] data2 = MasterServer.PollHostList();
		availServerInfo = "Total number of servers hosting this game type: " + data2.Length;
		// The count is taken before the host list is cleared.
		MasterServer.ClearHostList(); // clear host list all the time
	  } else {
		availServerInfo = "Total number of servers hosting this game type: 0";
	  }
	}
	// END SHOW AVAIL SERVERS INFO
	
	
	// TAUNT EDITOR
	// MODE: TAUNTS
	public void DoTauntEditor () {
	 GUI.Label(new Rect(0f, 16f, 480f, 30f), "Edit your in-game taunts & messages", "labelmed");
	 GUI.Label(new Rect(0f, 60f, 150f, 38f), "Message 1:", "labelmed");
	 GUI.Label(new Rect(0f, 70f, 150f, 38f), "keyboard key 3", "labelsml");
     Game.inst.pprefsIM1 = GUI.TextField (new Rect (130, 53, 300, 38), Game.inst.pprefsIM1);
	 GUI.Label(new Rect(0f, 98f, 150f, 38f), "Message 2:", "labelmed");
	 GUI.Label(new Rect(0f, 108f, 150f, 38f), "keyboard key 4", "labelsml");
     Game.inst.pprefsIM2 = GUI.TextField (new Rect (130, 91, 300, 38), Game.inst.pprefsIM2);
	 GUI.Label(new Rect(0f, 136f, 150f, 38f), "Message 3:", "labelmed");
	 GUI.Label(new Rect(0f, 146f, 150f, 38f), "keyboard key 5", "labelsml");
     Game.inst.pprefsIM3 = GUI.TextField (new Rect (130, 129, 300, 38), Game.inst.pprefsIM3);
	 GUI.Label(new Rect(0f, 174f, 150f, 38f), "Message 4:", "labelmed");
	 GUI.Label(new Rect(0f, 184f, 150f, 38f), "keyboard key 6", "labelsml");
     Game.inst.pprefsIM4 = GUI.TextField (new Rect (130, 167, 300, 38), Game.inst.pprefsIM4);
	 GUI.Label(new Rect(0f, 212f, 150f, 38f), "Message 5:", "labelmed");
	 GUI.Label(new Rect(0f, 222f, 150f, 38f), "keyboard key 7", "labelsml");
     Game.inst.pprefsIM5 = GUI.TextField (new Rect (130, 205, 300, 38), Game.inst.pprefsIM5);

	 if (GUI.Button(new Rect(200, 255, 250, 30), "Save and Return")) {
	   Game.inst.menuState = "setup";
	   Game.inst.CheckOrSavePrefs("save");		 
	 }
	}
	// END TAUNT EDITOR
	
	// Play Start Button Display/Join Game
	public void DoPlayButtons() {
		// No human opponents means single player. isClaytons is set here each time the buttons are
		// drawn, and it decides whether probing, NAT and master server registration apply.
		if (Game.inst.pprefsNumberPlayers == 0) {
			btnName = "Start A SP Game";
			btnMsg = "Start a Single Player Game";
			Game.inst.isClaytons = true;
		} else {
	     btnName = "Start A MP Game";
		 btnMsg = "Start a Multiplayer Game";
		 Game.inst.isClaytons = false;
		}
		if (GUI.Button(playButtonPos, new GUIContent("Start A Game", btnMsg), "playbuttonsml")) {
			Game.inst.CheckOrSavePrefs("save");
		    SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		    Game.inst.GameStartLogic();
			if(Network.peerType == NetworkPeerType.Disconnected) {
			 int port;
			 // LAN and single player use the fixed port 25001 without NAT. Internet games use
			 // networkLogic.serverPort.
			 if (Game.inst.isLAN || Game.inst.isClaytons) {
				Network.useNat = false;
				port = 25001;
			 } else port = networkLogic.serverPort;
			 Network.InitializeServer(32, port); 
			 // Connections are capped at the human opponent count, so a single-player server
			 // (count 0) accepts no clients.
			 Network.maxConnections = Game.inst.pprefsNumberPlayers;
			 // Register server Info if we're playing MP on internet games only
			 if (!Game.inst.isLAN && !Game.inst.isClaytons) {
			  networkLogic.serverComment = Game.inst.pprefsUserName + "'s game, lvl: Canyons";
			  MasterServer.RegisterHost(networkLogic.gameIDName, Game.inst.pprefsUserName, networkLogic.serverComment);
		     }
			 networkLogic.connectionCount = 1; // reset the Username rolls and frags MULTIcast check		
			}	
			networkLogic.serverWaiting = true;
			Game.inst.menuState = "playing";
			mainSetup = false;
			fbWANText = string.Empty;
			fbWANText2 = string.Empty;			
			Game.inst.displayGUI = false;
		}	
		
		
		// It's a button sized text area, so when the NAT test fails needs to show .. Retry Network button
		if (networkError) {
			// Retrying resets every probe flag so Update starts polling again. Passing true forces
			// a new test rather than a cached result, and probeTimer at 0 gives it the full 8
			// seconds.
			if (GUI.Button(joinButtonPos, new GUIContent("Test Network", fbWANText), "playbuttonsml")) {
				SoundManager.instSM.PlayMenuSoundFX("buttonClick");
				Debug.Log("Redoing connection test");
				probingPublicIP = false;
				doneProbing = false;
				networkError = false;
				natCapable = Network.TestConnection(true); // do it again
				probeTimer = 0;
			}
		} else {
			if (GUI.Button(joinButtonPos, new GUIContent("Join A Game", "Click to view list of game servers you can join"), "playbuttonsml")) Game.inst.menuState = "join";
		}
		
	}
	// END PLAY BTNS
	
	// DISPLAY RANKS
	void DoRanksGUI() {
		// GettingRanks starts once per click on the Ranks tab, since only that click sets
		// notGotRANK back to true.
		if (notGotRANK) {
		 Game.inst.StartCoroutine(Game.inst.GettingRanks()); // start transfer coroutine
		 notGotRANK = false;
		}
		GUILayout.BeginVertical(new GUILayoutOption[] { GUILayout.Height(300), GUILayout.Width(460)});
	 	GUILayout.Space(12); // headroom
	 	// A last rankStr entry of "@" marks a completed load; until then the loading notice shows.
	 	// rankStr must be non-empty, and the fields read go up to index 26, so loaded data needs
	 	// at least 27 entries.
	 	if (Game.inst.rankStr[(Game.inst.rankStr.Length - 1)] == "@") {

	 		GUILayout.BeginHorizontal();
	 		 GUILayout.BeginVertical();
	 		  	GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_score", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("OVERALL SCORING", "labelrankheader");
					    GUILayout.BeginHorizontal();
					     GUILayout.Label("TOT.SCORE", "labelrank", GUILayout.Width(81));
					     // Values are right-aligned with dots to nine characters: "42" becomes
					     // ".......42".
					     GUILayout.Label(Game.inst.rankStr[23].PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("GAMES....", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[22].PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("BST.SCORE", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[26].PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("AVG.SCORE", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[25].PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("RANK.....", "labelrank", GUILayout.Width(81));
					     GUILayout.Label("0".PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();	
					    
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.Space(2);
	 		    GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_lts", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("LAST TURRET STANDING", "labelrankheader");
					    GUILayout.BeginHorizontal();
					     GUILayout.Label("TOTAL LTS", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[20].PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("RANK.....", "labelrank", GUILayout.Width(81));
					     GUILayout.Label("0".PadLeft(9, "."[0]), "labelrankdata", GUILayout.Width(81));
					    GUILayout.EndHorizontal();	
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.Space(2);
	 		    GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_bomber", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("BOMBERS", "labelrankheader");
					       GUILayout.BeginHorizontal();
					        GUILayout.Label("DESTROYED", "labelrank", GUILayout.Width(81));
					        GUILayout.Label(Game.inst.rankStr[14].PadLeft(9, "."[0]), "labelrankdata");
					       GUILayout.EndHorizontal();
						   GUILayout.BeginHorizontal();
						    GUILayout.Label("RANK.....", "labelrank", GUILayout.Width(81));
					        GUILayout.Label("0".PadLeft(9, "."[0]), "labelrankdata");
					       GUILayout.EndHorizontal();
					    
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.Space(2);

	 		    GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_dropship", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("DROP SHIPS", "labelrankheader");
					       GUILayout.BeginHorizontal();
					        GUILayout.Label("DESTROYED", "labelrank", GUILayout.Width(81));
					        GUILayout.Label(Game.inst.rankStr[16].PadLeft(9, "."[0]), "labelrankdata");
					       GUILayout.EndHorizontal();
						   GUILayout.BeginHorizontal();
						    GUILayout.Label("RANK.....", "labelrank", GUILayout.Width(81));
					        GUILayout.Label("0".PadLeft(9, "."[0]), "labelrankdata");
					       GUILayout.EndHorizontal();
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.Space(2);
	 		    GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_cbunker", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("COMMUNICATIONS BUNKER", "labelrankheader");
					       GUILayout.BeginHorizontal();
					        GUILayout.Label("DESTROYED", "labelrank", GUILayout.Width(81));
					        GUILayout.Label(Game.inst.rankStr[18].PadLeft(9, "."[0]), "labelrankdata");
					       GUILayout.EndHorizontal();
						   GUILayout.BeginHorizontal();
						    GUILayout.Label("RANK.....", "labelrank", GUILayout.Width(81));
					        GUILayout.Label("0".PadLeft(9, "."[0]), "labelrankdata");
					       GUILayout.EndHorizontal();
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();

			 GUILayout.EndVertical();
	     GUILayout.BeginVertical();
	 		  	GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_shotsfired", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("SHOTS FIRED", "labelrankheader");
					    GUILayout.BeginHorizontal();
					     GUILayout.Label("SHOTS....", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[0].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("DIRECTHIT", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[1].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("ACCURACY.", "labelrank", GUILayout.Width(81));
					     // Percentages pad to eight so the added "%" keeps them at nine
					     // characters.
					     GUILayout.Label((Game.inst.rankStr[2].PadLeft(8, "."[0]) + "%"), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("RADIUS B.", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[3].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("ACCURACY.", "labelrank", GUILayout.Width(81));
					     GUILayout.Label((Game.inst.rankStr[4].PadLeft(8, "."[0]) + "%"), "labelrankdata");
					    GUILayout.EndHorizontal();
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
				GUILayout.Space(2);
				
				
	 		    GUILayout.BeginHorizontal();
	 			    GUILayout.Label(string.Empty, "rank_turrets", GUILayout.Width(42), GUILayout.Height(42));
					GUILayout.BeginVertical();
						GUILayout.Space(4);
						GUILayout.Label("TURRETS FOUGHT", "labelrankheader");
					    GUILayout.BeginHorizontal();
					     GUILayout.Label("CPU......", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[5].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("DESTROYED", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[6].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("ACCURACY.", "labelrank", GUILayout.Width(81));
					     GUILayout.Label((Game.inst.rankStr[7].PadLeft(8, "."[0]) + "%"), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("HUMAN....", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[8].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("DESTROYED", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[9].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("ACCURACY.", "labelrank", GUILayout.Width(81));
					     GUILayout.Label((Game.inst.rankStr[10].PadLeft(8, "."[0]) + "%"), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("COMBINED.", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[11].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("DESTROYED", "labelrank", GUILayout.Width(81));
					     GUILayout.Label(Game.inst.rankStr[12].PadLeft(9, "."[0]), "labelrankdata");
					    GUILayout.EndHorizontal();
						GUILayout.BeginHorizontal();
						 GUILayout.Label("ACCURACY.", "labelrank", GUILayout.Width(81));
					     GUILayout.Label((Game.inst.rankStr[13].PadLeft(8, "."[0]) + "%"), "labelrankdata");
					    GUILayout.EndHorizontal();
					    
					    GUILayout.Space(6);
		 			    GUILayout.Label("YOUR RANKS WILL", "labelrankheader");  
		 			    GUILayout.Label("ONLY WORK IN THE", "labelrankheader");  
		 			    GUILayout.Label("FULL VERSION.", "labelrankheader");  		 			    		 			    
					GUILayout.EndVertical();
				GUILayout.EndHorizontal();
			 GUILayout.EndVertical();
			GUILayout.EndHorizontal();
	 	} else {
	 	  // Loading notice
		  GUILayout.FlexibleSpace();
		  GUILayout.BeginHorizontal();
		   GUILayout.FlexibleSpace();
		   GUILayout.Label("Loading Ranks, Please Wait...", "labelrankheader");
		   GUILayout.FlexibleSpace();
		  GUILayout.EndHorizontal();
		  GUILayout.FlexibleSpace();
	 	}
	 	GUILayout.EndVertical();	
	}// END RANKS
	
	
	/// DISPLAY HIGHSCORES
	void DoHighScoresGUI() {
		 GUI.Label(new Rect(0f, 20f, 455f, 250f), "The full version of Turret Wars MP will allow you to save your scores in the global high scores ladder.\n\nYou will also be able to view your scores on the internet via our games website.\n\nThe full version will also track your rankings and stats for you, so you can compare how well you are doing against other players.\n\nIf you are enjoying playing Turret Wars MP, please support us by buying the full version.");
		 GUILayout.BeginVertical();
		   GUILayout.Space(240);
			GUILayout.BeginHorizontal();
			GUILayout.Space(85);
		    if (GUILayout.Button("Buy TurretWars MP", GUILayout.Width(300), GUILayout.Height(30))) {
	 	 		Application.OpenURL("http://games.example/tw_mp.aspx");
	 	 	}
	 	 	GUILayout.EndHorizontal();
	 	 GUILayout.EndVertical();
	}// END HIGHSCORES
	
	
	// GAME SCORE DISPLAY
	void DoGameScoreGUI() {
	 GUI.Label(new Rect(0f, 20f, 300, 38), "Your Score:");
	 // Expects scoreAndStats to hold an "fscore" entry.
	 GUI.Label(new Rect(0f, 50f, 450f, 100f), Game.inst.scoreAndStats["fscore"].ToString(), "labelscore");
	 GUI.TextArea(statsRect, Game.inst.scoreStr);
	 GUI.Label(new Rect(0f, 140f, 250f, 100f), "You can't save your scores in the DEMO!");
	 if (GUI.Button (new Rect(0f, 190f, 250f, 32f), "Return To Menu")) {
	 	SoundManager.instSM.PlayMenuSoundFX("buttonClick");
	   Game.inst.menuState = "setup";
	   tabOverlay = tabOverlays[0]; // revert
	 }
	}
	// END GAME SCORE DISPLAY
	
	/// QUIT DIALOG 
	void DoQuitDialog () {
	 GUI.BeginGroup(Game.inst.mediumDialog);
	  GUILayout.Space(15);
	  GUILayout.Label("Are you sure you want to quit the game?");
	  GUILayout.Space(10);
	  GUILayout.BeginHorizontal ();
	  // NO
	  if (GUILayout.Button("No", "lefttab")) {
		 // No brings back the main menu that the quit button hid.
		 quitDialog = false;
		 mainSetup = true;
	  }
	  // YES
	  if (GUILayout.Button("Yes", "righttab")) {
	  	Application.Quit();
	  }
	  GUILayout.EndHorizontal();
	  GUILayout.FlexibleSpace();
	 GUI.EndGroup();
	}
	// END QUIT DIALOG
	
	/// ALERT DIALOG, tell player about possible things and give em' a retry button to double check...
	void DoAlertDialog () {
		GUI.BeginGroup (new Rect(0, 0, 480, 290));
		GUILayout.Space(15);
		GUILayout.Label(alertText + ": " + fbWANText);
		GUILayout.Space(10);
		GUILayout.BeginHorizontal ();
		// RETRY TEST
		if(GUILayout.Button("Test Again", "lefttab")) {
		 SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		 probingPublicIP = false;
		 doneProbing = false;
		 networkError = false;
		 natCapable = Network.TestConnection(true); // do it again
		 probeTimer = 0;
		 showAlert = false;
		}
		// OK
		if(GUILayout.Button("OK", "righttab")) {
		 SoundManager.instSM.PlayMenuSoundFX("buttonClick");
		 showAlert = false;
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUI.EndGroup();
	}
	// END ALERT DIALOG
	
	
	
	public void GUITurretChanger() {
		// turrets needs at least one entry. The first one is activated together with its children.
		turrets[0].SetActiveRecursively(true);
	}
	/// <summary>
	/// One polling step of the connection test. Network.TestConnection reports Undetermined until
	/// its test completes, so Update keeps calling this each frame. Setting doneProbing stops
	/// Update from starting more steps.
	/// </summary>
	public IEnumerator TestOurConnection() {
		probeTimer += Time.deltaTime;
		natCapable = UnityEngine.Network.TestConnection();			 
		switch (natCapable) {
			case UnityEngine.ConnectionTesterStatus.Error:
				// doneProbing is set at once so no further steps start. The alert appears only
				// after a one-second wait.
				fbWANText = "Problem determining NAT capabilities"; doneProbing = true; networkError = true;
				alertText = "You will not be able to Join any games due to a network error";
				yield return new WaitForSeconds(1);
				showAlert = true;
				break;
			case UnityEngine.ConnectionTesterStatus.Undetermined:
				// Leaves doneProbing false so polling continues until the 8-second limit.
				fbWANText = "Undetermined NAT capabilities"; doneProbing = false;
				break;
			case UnityEngine.ConnectionTesterStatus.PrivateIPNoNATPunchthrough:
				fbWANText = "Cannot do NAT punchthrough, filtering NAT enabled hosts for client connections, local LAN games only.";
				// filterNATHosts makes the join list hide hosts that need NAT punchthrough.
				filterNATHosts = true;
				Network.useNat = true;
				doneProbing = true;
				break;
			case UnityEngine.ConnectionTesterStatus.PrivateIPHasNATPunchThrough:
				// probingPublicIP is only set by the port-blocked branch, so this wording applies
				// when a blocked public IP turned out to allow punchthrough.
				if (probingPublicIP) fbWANText = "Non-connectable public IP address (port " + networkLogic.serverPort + " blocked), NAT punchthrough can circumvent the firewall.";
				else fbWANText = "NAT punchthrough capable. Enabling NAT punchthrough functionality.";
				Network.useNat = true;
				doneProbing = true;
				break;
			case UnityEngine.ConnectionTesterStatus.PublicIPIsConnectable:
				fbWANText = "Directly connectable public IP address.";
				Network.useNat = false;
				doneProbing = true;
				break;
			case UnityEngine.ConnectionTesterStatus.PublicIPPortBlocked:
				fbWANText = "Non-connectble public IP address (port " + networkLogic.serverPort + " blocked), running a server is impossible.";
				Network.useNat = false;
				// If no NAT punchthrough test has been performed on this public IP, force a test
				if (!probingPublicIP) {
					fbWANText = "Testing if firewall can be circumnvented";
					natCapable = UnityEngine.Network.TestConnectionNAT();
					probingPublicIP = true;
					timerDoProbeAgain = Time.time + 10;
				} else if (Time.time > timerDoProbeAgain) {
					probingPublicIP = false; 	// Probe again
					Network.useNat = true;
					doneProbing = true;
				}
				break;
			case UnityEngine.ConnectionTesterStatus.PublicIPNoServerStarted:
				// doneProbing is not changed, so polling continues up to the timeout.
				fbWANText = "Public IP address but server not initialized, it must be started to check server accessibility. Restart connection test when ready.";
				break;
			default:
				fbWANText = "Error in test routine, got " + natCapable;
				break;
		}
		yield return null;
	}
	
	// called by the setup display method, works out what icons to show in rolls
	public void SetupOpponentsArray() {
	 slotUsed.Clear();
	 slotsUsed = 0;
	 int i = 0;
	 if (Game.inst.pprefsNumberPlayers != 0) {
	   for (i = 1; i <= Game.inst.pprefsNumberPlayers; i++) { // need to add one for this to be accurate
	     slotUsed.Add("2");
	     slotsUsed = slotsUsed + 1;
	   }
	 }
	 int j = 0;
	 if (Game.inst.pprefsCPUOpponents != 0) {
	   for (j = 1; j <= Game.inst.pprefsCPUOpponents; j++) { // need to add one for this to be accurate
	     slotUsed.Add("1");
	     slotsUsed = slotsUsed + 1;
	   }	 
	 }
	 
	 // When the saved counts already exceed maxInGameSlots, k is negative, no empties are added
	 // and the list is longer than the roll that gets drawn.
	 int k = Game.inst.maxInGameSlots - slotsUsed; // work out how many spare slots we've got ..
	 for (var l = 1; l <= k; l++)
	  slotUsed.Add("0"); // add empty slots
	  
	}// END SETUP OPPONENTS ARRAY
 }
