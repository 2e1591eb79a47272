/*
 * Holds the preferences, match timer, score table and in-game dialogs for a networked turret game,
 * and persists across scene loads. Awake loads PlayerPrefs. Each frame, Update drives the
 * countdown through RunTimer and, on the server at difficulty 1, broadcasts GameOverForPlayers
 * when turret counts or time run out. OnGUI draws whichever dialog the endGame, endGameDialog,
 * gamePaused, gameOver and showGlobalAlert flags select. Kills flow from IveBeenKilled through
 * SendIM and the SuccessfulKillToPlayer RPC into scoreAndStats, which CalculateGameScore turns
 * into score text and PostScore sends as a web query, while OnSerializeNetworkView syncs the timer
 * and turret counts from writer to readers.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;


[System.Serializable]
public class Game : MonoBehaviour
{
	/// <summary>
	/// Assigned in Main via FindObjectOfType only while still null, and set back to null in
	/// OnApplicationQuit.
	/// </summary>
	static public Game inst; // : this seems to be used everywhere!
	public LevelSetupLogic levelBrain;
	public PlayerMainLogic playerBrain;
	public GameObject playerTurret;
	public GUISkin s3Menu;
	/// <summary>
	/// Copied from pprefsUserName in Start. SuccessfulKillToPlayer compares the first killer name
	/// against it to decide whether this peer earns the kill.
	/// </summary>
	public static string igID;
	public int vn = 200;
	public string buildNumber = "1.0.5";
	public int gid = 3;
	public string iWoz;
	public int myGroup = 4;
	public bool waitngToStart = true;
	public bool endGame = false;
	public bool gamePaused = false;
	public bool doOnce = false;

	// Server Prefs
	public string pprefsServerPW = "S3";
	public bool pprefsServerReqPW = false;
	public bool hideTest = false;


	public bool displayGUI = false;
	public bool displayTurretInfo = true;


	public string[] serverToConnectToIP;
	public int serverToConnectToPort;

	public GUITexture overlayTexture;
	public Texture GUIMap;
	public Texture SideCam;


	public Rect mediumDialog;
	public Rect largeDialog;

	public Transform[] enemyTurrets;
	public Transform[] playerTurrets;
	public Transform[] bonusBunkers;
	public string[] turretNames;
	public string[] turretDescriptions;
	public bool animateCamera = false;
	public bool missileCamFollow = false;
	public bool beginPlay = false;
	public bool projectileInFlight = false;
	public bool dropShipSent = false;

	//world
	public Vector3 windStrength;
	/// <summary>
	/// Index into windTypes. It is loaded from and saved to PlayerPrefs, and overwritten by
	/// SetWindForDifficulty.
	/// </summary>
	public int windType;
	public string[] windTypes = {"calm","breeze","windy","strong","gale"};
	public string windTxt;
	public bool isWind = false;

	public bool pbsCanSFX = true;
	public bool pbsCanBGMusic = true;
	public bool pbsMotionBlur = false;
	public bool pbsGlow = false;
	public int pbsCastShadows;
	public bool pbsPrettyWater = false;
	public bool pbsSmokeAndFire = true;
	public bool pbsShowFPS = false;
	public bool pbsCapFPS = false;
	public bool pprefsShowHit = false;
	public string[] shadowTypes = {"none","hard","soft"};


	public string pprefsEmail;
	public string pprefsUserName;
	public string pprefsUserId;


	public bool pprefsUseMouse = false;
	public bool pprefsMainCamFollow = true;
	public string pprefsIP = "0.0.0.0";

	public int maxInGameSlots = 8;
	public int pprefsCPUOpponents = 3;
	public int numCPUsSpawn = 0;
	public bool pprefsFillEmptyHumanSlots = true;
	public int cpuTurretCount = 0;
	public int playerTurretCount = 0;
	public int totalTurretsThisGame = 0;
	public bool playerVSplayer = false;
	public Hashtable cpuTargetStateTracker = new Hashtable();


	public int pprefsNumberPlayers = 0;
	public int maxBonusSlots = 4;
	public int slotsUsed;
	public string[] gameDifficulties = {"Practice Mode","Beginner","Advance","Expert","Uber!"};
	public int pprefsGameDifficulty;
	public int pprefsWhichTurret;
	public int pprefsWhichLevel;
	public int levelPlayedNow;
	public string[] levels;
	public float TerrainBoundsY;
	public float TerrainBoundsX;
	public bool targetPlayers = true;
	public bool isLAN = false;
	public bool isClaytons = false;

	public string pprefsIM1 = "hi there";
	public string pprefsIM2 = "welcome to my game";
	public string pprefsIM3 = "you're dead!";
	public string pprefsIM4 = "mercy!";
	public string pprefsIM5 = "help me!";
	public string pprefsIM6 = "";
	public string pprefsIM7 = "";
	public string pprefsIM8 = "";
	public string announcementTxt = "";

	public bool selfDestructShell = false;
	public bool bomberLaunched = false;
	public int numOfShieldsAtStart = 0;
	public int numOfHealthAtStart = 0;
	public int numOfNukesAtStart = 0;
	public int numOfMegaHealthsAtStart = 0;
	public int numOfMissilesAtStart = 0;
	public bool bonusDone = false;
	public bool bonusSpawned = false;
	public int shieldTime;
	public bool shieldState = false;
	public bool playerIsDead = false;

	public string errorMessage;
	public string menuState;
	public string bgMode = "main";
	public Texture2D[] gameOverGfx;
	public bool endGameDialog = false;
	public int endGameDialogMode = 0;
	public bool gameOver = false;
	public bool postDone = false;
	public bool showGlobalAlert = false;
	public string gAlertText = "";
	public string gAlertMode = "";
	public string gAlertTitle = "";

	public float timeLeft;
	public float bonusTimer;
	public bool runGameTimer = false;
	/// <summary>
	/// Starting seconds per difficulty, read by CountDownTimer; for example, difficulty 1 gives 240
	/// seconds. The timeBonuses array below holds the seconds IncreaseTimeRemaining adds per
	/// difficulty, using the same 0..4 index.
	/// </summary>
	public int[] gameTime = {400,240,180,120,60};
	public int[] timeBonuses = {60,60,40,30,20};
	/// <summary>
	/// Seconds waiting to be added. RunTimer folds them into timeLeft on its next call and zeroes
	/// this field, so each addition lands once.
	/// </summary>
	public int timeAdded = 0;
	public float[] times;

	public Texture2D playerListBack;
	public Texture2D playerListBackTop;
	public Texture2D playerListBackBot;
	public bool ShowProjectileError = false;

	/// <summary>
	/// Keyed stats table that Main fills, ResetScoreVariables zeroes and kills update. Values are
	/// boxed ints or floats, which is why readers go through Convert.
	/// </summary>
	public Hashtable scoreAndStats = new Hashtable();
	public Hashtable bonusesInfo = new Hashtable();
	public string scoreStr;
	public string[] rankStr;
	public string lastGameStats;
	/// <summary>
	/// Built by buildPlayerList as padded rows followed by "@" and the row count. OnGUI splits on
	/// "@" to size the panel.
	/// </summary>
	public string playerList = "";
	/// <summary>
	/// Set on the server when the timer reaches zero and recomputed on clients in
	/// GameOverForPlayers. It selects the out-of-time dialog and withholds the last-standing bonus.
	/// </summary>
	private bool outOfTime = false;
	/// <summary>
	/// Snapshot of pprefsUseMouse taken in GameStartLogic. While it is set, each Escape press also
	/// flips pprefsUseMouse.
	/// </summary>
	private bool isUsingMouseControl;


	public void Awake()
	{
		// Update pauses by setting timeScale to 0, so it is restored to 1 before anything relies
		// on deltaTime.
		if (Time.timeScale != 1f)
			Time.timeScale = 1f;
		// Preferences load here, before Start, so Start can copy pprefsUserName into igID and
		// apply pbsCapFPS.
		CheckOrSavePrefs("load");
		// Keeps this component alive when PracticeModeOver loads another scene, so its state spans
		// the menu and the level.
		DontDestroyOnLoad(this);
	}

	public void Start()
	{
		igID = pprefsUserName;
		CapCPU();
		// Used as a group rect inside a window, so it starts at the window's origin rather than
		// the screen's.
		mediumDialog = new Rect(0, 0, 380, 190);
		// Centred 400x200 box; for example, on 1024x768 it starts at (312, 269).
		largeDialog = new Rect(Screen.width / 2 - 200, Screen.height / 2 - 115, 400, 200);
	}

	public void Update()
	{
		if (runGameTimer)
		{
			// RunTimer sits first in the condition, so it runs every frame on every peer while
			// runGameTimer is set. Only the server at difficulty 1 reacts when it returns zero or
			// less.
			if (!(RunTimer() > 0) && pprefsGameDifficulty == 1 && Network.isServer)
			{
				outOfTime = true;
				networkView.RPC("GameOverForPlayers", RPCMode.All);
			}
			// Last-turret checks run only while play is live and no drop ship is out, and each of
			// the three count combinations ends the match for all peers. GameOverForPlayers clears
			// runGameTimer and sets gameOver, which stops these checks once it has run.
			if (beginPlay && !gameOver && pprefsGameDifficulty == 1 && Network.isServer && !dropShipSent)
			{
				if (cpuTurretCount <= 0 && playerTurretCount == 1)
					networkView.RPC("GameOverForPlayers", RPCMode.All);
				else if (cpuTurretCount > 0 && playerTurretCount <= 0)
					networkView.RPC("GameOverForPlayers", RPCMode.All);
				else if (cpuTurretCount <= 0 && playerTurretCount <= 0)
					networkView.RPC("GameOverForPlayers", RPCMode.All);
			}
		}

		if (beginPlay || gameOver)
		{
			if (Input.GetKeyUp("escape"))
			{
				// Flips the stored mouse preference on every Escape press, both when opening and
				// when closing the dialog.
				if (isUsingMouseControl)
					pprefsUseMouse = !pprefsUseMouse;

				// After game over, Escape leaves the network session; otherwise it toggles the
				// abort confirmation and frees or relocks the cursor to match.
				if (gameOver)
				{
					inst.isClaytons = false;
					Screen.showCursor = true;
					Screen.lockCursor = false;
					Network.Disconnect();
					endGame = false;
				}
				else if (!endGame)
				{
					Screen.showCursor = true;
					Screen.lockCursor = false;
					endGame = true;
				}
				else
				{
					Screen.showCursor = false;
					Screen.lockCursor = true;
					endGame = false;
				}
			}

			// Pausing is allowed only when playerTurretCount is exactly 1. Setting timeScale to 0
			// also freezes RunTimer, because deltaTime becomes 0.
			if (beginPlay && !gameOver && Input.GetButtonUp("Pause") && playerTurretCount == 1)
			{
				if (Time.timeScale > 0)
				{
					gamePaused = true;
					Time.timeScale = 0;
					Screen.showCursor = true;
					Screen.lockCursor = false;
				}
				else
				{
					gamePaused = false;
					Time.timeScale = 1f;
					Screen.showCursor = false;
					Screen.lockCursor = true;
				}
			}

			if (Input.GetButtonUp("Info"))
				displayTurretInfo = !displayTurretInfo;
		}
	}

	/// <summary>
	/// Coroutine that rebuilds playerList once per second in an endless loop. It has to be started
	/// with StartCoroutine, and it ends only when stopped or when its object is destroyed.
	/// </summary>
	public IEnumerator buildPlayerList()
	{
		while (true)
		{
			yield return new WaitForSeconds(1);

			playerList = "";
			int count = 0;
			GameObject[] turrets = GameObject.FindGameObjectsWithTag("Player")
				.Concat(GameObject.FindGameObjectsWithTag("Me"))
				.Concat(GameObject.FindGameObjectsWithTag("CPU"))
				.ToArray();

			foreach (GameObject turret in turrets)
			{
				// Only root objects are listed, so a tagged child inside a turret hierarchy does
				// not add a second row.
				if (turret.transform.root.gameObject != turret)
					continue;

				// 1000 stands for "no damage component found" and prints as N/A; values below it
				// print as a percentage.
				int armour = 1000;
				count++;
				PlayerDamageControl playerDamage = turret.GetComponent<PlayerDamageControl>();
				if (playerDamage)
				{
					armour = playerDamage.armour;
				}
				else
				{
					CPUDamageControl cpuDamage = turret.GetComponent<CPUDamageControl>();
					if (cpuDamage)
						armour = cpuDamage.armour;
				}

				// Names are cut or padded to 14 characters so the health column lines up; for
				// example, "Tank" gets 10 spaces.
				string paddedName;
				if (turret.name.Length > 14)
					paddedName = turret.name.Substring(0, 14);
				else
					paddedName = turret.name + padSpace(14 - turret.name.Length);

				// PadLeft(3) right-aligns the value, so armour 75 prints as " 75%".
				if (armour < 1000)
					playerList += paddedName + " " + armour.ToString().PadLeft(3, ' ') + "%\n";
				else
					playerList += paddedName + "  N/A\n";
			}
			// Appends the row count after a single "@", which OnGUI uses to split the text from
			// the count.
			playerList += "@" + count;
		}
	}

	/// <summary>
	/// Returns count spaces; zero or a negative count yields an empty string.
	/// </summary>
	public string padSpace(int count)
	{
		string spaces = "";
		for (int i = 0; i < count; i++)
			spaces += " ";
		return spaces;
	}

	public void OnGUI()
	{
		GUI.skin = s3Menu;

		// The health list shows only once the player is dead and buildPlayerList has finished at
		// least one pass.
		if (inst.playerIsDead && inst.playerList.IndexOf("@") > -1)
		{
			string[] parts = inst.playerList.Split('@');
			// Adds one row for the header, with rows 11 pixels high. With 3 turrets, rows is 4, so
			// the body is 44 pixels tall and ends 2 pixels above the screen bottom, with the
			// 16-pixel top strip directly above it.
			int rows = int.Parse(parts[1]) + 1;
			GUI.DrawTexture(new Rect(5, Screen.height - 2 - rows * 11 - 16, 128, 16), playerListBackTop);
			GUI.DrawTexture(new Rect(5, Screen.height - 2 - rows * 11, 128, rows * 11), playerListBack);
			GUI.DrawTexture(new Rect(5, Screen.height - 2 - 2, 128, 2), playerListBackBot);
			GUI.Label(new Rect(8, Screen.height - 2 - (rows + 1) * 11 - 4, 123, 24), "Name         Health", "namelistheader");
			GUI.Label(new Rect(8, Screen.height - 2 - rows * 11 - 4, 123, rows * 11), parts[0], "scorelist");
		}

		GUI.depth = -1;

		// These dialogs share window id 0 and are chosen in this order: the abort prompt wins over
		// the end-game dialog, then pause, then game over.
		if (endGame)
			GUI.Window(0, new Rect(Screen.width / 2 - 210, Screen.height / 2 - 140, 420, 240), delegate { DoAreYouSure(); }, "Warning!!");
		else if (endGameDialog)
			DoEndGameDialog();
		else if (gamePaused)
			GUI.Window(0, largeDialog, delegate { DoPausedDialog(); }, "Game Paused");
		else if (gameOver)
			DoEndGameDialog();

		if (showGlobalAlert)
			GUI.Window(0, new Rect(Screen.width / 2 - 210, Screen.height / 2 - 140, 420, 240), delegate { DoGlobalAlertDialog(); }, "Disconnected!");
	}

	/// <summary>
	/// Writer and reader must serialize the five values in exactly this order, because the stream
	/// carries no names. timeLeft travels as a whole number, so readers see it truncated; for
	/// example, 12.8 arrives as 12.
	/// </summary>
	public void OnSerializeNetworkView(BitStream stream, NetworkMessageInfo info)
	{
		int health, nukes, cpuCount, playerCount, time;
		if (stream.isWriting)
		{
			health = numOfHealthAtStart;
			nukes = numOfNukesAtStart;
			cpuCount = cpuTurretCount;
			playerCount = playerTurretCount;
			time = (int)timeLeft;
			stream.Serialize(ref health);
			stream.Serialize(ref nukes);
			stream.Serialize(ref cpuCount);
			stream.Serialize(ref playerCount);
			stream.Serialize(ref time);
		}
		else
		{
			// Locals must be initialised before being passed by ref; the values read from the
			// stream overwrite them.
			health = 0;
			nukes = 0;
			cpuCount = 0;
			playerCount = 0;
			time = 0;
			stream.Serialize(ref health);
			stream.Serialize(ref nukes);
			stream.Serialize(ref cpuCount);
			stream.Serialize(ref playerCount);
			stream.Serialize(ref time);
			numOfHealthAtStart = health;
			numOfNukesAtStart = nukes;
			cpuTurretCount = cpuCount;
			playerTurretCount = playerCount;
			timeLeft = time;
		}
	}

	public float RunTimer()
	{
		// Adds pending bonus seconds, clamps to 0..999, then subtracts this frame's time; for
		// example, timeLeft 100 with timeAdded 60 becomes 160 minus deltaTime. Because the clamp
		// comes before the subtraction, the returned value can dip just below zero.
		timeLeft += timeAdded;
		timeAdded = 0;
		timeLeft = Mathf.Clamp(timeLeft, 0, 999);
		timeLeft -= Time.deltaTime;
		// The bonus countdown fires once per match. When it goes negative, bonusDone locks it off,
		// bunkers spawn through levelBrain, and the bonus icon is set on all peers.
		if (!bonusDone)
		{
			bonusTimer -= Time.deltaTime;
			if (bonusTimer < 0)
			{
				bonusDone = true;
				levelBrain.StartCoroutine(levelBrain.SpawnBonusBunkers(2));
				SetIcon("bonus");
			}
		}
		return timeLeft;
	}

	public void CountDownTimer()
	{
		// Starts the countdown from gameTime for the current difficulty and schedules the bonus
		// between a quarter of that time and all of it. For example, difficulty 1 gives 240
		// seconds and a bonus timer between 60 and 240. pprefsGameDifficulty must be in 0..4 or
		// the array lookup throws.
		outOfTime = false;
		timeLeft = gameTime[pprefsGameDifficulty];
		bonusTimer = UnityEngine.Random.Range(timeLeft * 0.25f, timeLeft);
		runGameTimer = true;
	}

	/// <summary>
	/// Enables a component looked up by the name FPSCap on this object to match pbsCapFPS. The
	/// component must be present for the enabled assignment to succeed.
	/// </summary>
	public void CapCPU()
	{
		((Behaviour)gameObject.GetComponent("FPSCap")).enabled = pbsCapFPS;
	}

	/// <summary>
	/// Only "load" and "save" do anything; other strings are ignored. Keys equal the field names,
	/// so a new preference needs a line in both branches, with booleans stored as 1 or 0.
	/// </summary>
	public void CheckOrSavePrefs(string mode)
	{
		if (mode == "load")
		{
			// A missing key falls back to the given default, or 0 when none is given. On a fresh
			// install, sound effects, music, smoke, FPS display and turret info start on, and the
			// other booleans start off.
			pbsGlow = PlayerPrefs.GetInt("pbsGlow") != 0;
			pbsCanSFX = PlayerPrefs.GetInt("pbsCanSFX", 1) != 0;
			pbsCanBGMusic = PlayerPrefs.GetInt("pbsCanBGMusic", 1) != 0;
			pbsMotionBlur = PlayerPrefs.GetInt("pbsMotionBlur") != 0;
			pbsPrettyWater = PlayerPrefs.GetInt("pbsPrettyWater") != 0;
			pbsSmokeAndFire = PlayerPrefs.GetInt("pbsSmokeAndFire", 1) != 0;
			pbsShowFPS = PlayerPrefs.GetInt("pbsShowFPS", 1) != 0;
			pbsCapFPS = PlayerPrefs.GetInt("pbsCapFPS", 0) != 0;
			pprefsGameDifficulty = PlayerPrefs.GetInt("pprefsGameDifficulty", 1);
			pbsCastShadows = PlayerPrefs.GetInt("pbsCastShadows", 0);
			windType = PlayerPrefs.GetInt("windType", 0);
			pprefsWhichLevel = PlayerPrefs.GetInt("pprefsWhichLevel", 0);
			pprefsWhichTurret = PlayerPrefs.GetInt("pprefsWhichTurret", 0);
			pprefsUseMouse = PlayerPrefs.GetInt("pprefsUseMouse") != 0;
			pprefsIP = PlayerPrefs.GetString("pprefsIP", "0.0.0.0");
			// These load defaults replace the field initialisers; for example, pprefsIM6 becomes
			// "mercy" rather than empty.
			pprefsServerPW = PlayerPrefs.GetString("pprefsServerPW", "Password Here");
			pprefsServerReqPW = PlayerPrefs.GetInt("pprefsServerReqPW") != 0;
			pprefsCPUOpponents = PlayerPrefs.GetInt("pprefsCPUOpponents", 3);
			// Saved counts are clamped to 0..9 on load.
			pprefsCPUOpponents = Mathf.Clamp(pprefsCPUOpponents, 0, 9);
			pprefsNumberPlayers = PlayerPrefs.GetInt("pprefsNumberPlayers", 0);
			pprefsNumberPlayers = Mathf.Clamp(pprefsNumberPlayers, 0, 9);
			pprefsShowHit = PlayerPrefs.GetInt("pprefsShowHit") != 0;
			pprefsFillEmptyHumanSlots = PlayerPrefs.GetInt("pprefsFillEmptyHumanSlots") != 0;
			displayTurretInfo = PlayerPrefs.GetInt("displayTurretInfo", 1) != 0;
			pprefsEmail = PlayerPrefs.GetString("pprefsEmail", "name@company.com");
			pprefsUserName = PlayerPrefs.GetString("pprefsUserName", "Please change this");
			pprefsIM1 = PlayerPrefs.GetString("pprefsIM1", "hi there");
			pprefsIM2 = PlayerPrefs.GetString("pprefsIM2", "welcome to my game");
			pprefsIM3 = PlayerPrefs.GetString("pprefsIM3", "you're dead!");
			pprefsIM4 = PlayerPrefs.GetString("pprefsIM4", "mercy!");
			pprefsIM5 = PlayerPrefs.GetString("pprefsIM5", "help me!");
			pprefsIM6 = PlayerPrefs.GetString("pprefsIM6", "mercy");
			pprefsIM7 = PlayerPrefs.GetString("pprefsIM7", "die!");
			pprefsIM8 = PlayerPrefs.GetString("pprefsIM8", "help me!");
		}
		else if (mode == "save")
		{
			// pprefsUserId is not written here and not read in the load branch.
			PlayerPrefs.SetInt("pbsGlow", pbsGlow ? 1 : 0);
			PlayerPrefs.SetInt("pbsCanSFX", pbsCanSFX ? 1 : 0);
			PlayerPrefs.SetInt("pbsCanBGMusic", pbsCanBGMusic ? 1 : 0);
			PlayerPrefs.SetInt("pbsMotionBlur", pbsMotionBlur ? 1 : 0);
			PlayerPrefs.SetInt("pbsPrettyWater", pbsPrettyWater ? 1 : 0);
			PlayerPrefs.SetInt("pbsSmokeAndFire", pbsSmokeAndFire ? 1 : 0);
			PlayerPrefs.SetInt("pbsShowFPS", pbsShowFPS ? 1 : 0);
			PlayerPrefs.SetInt("pbsCapFPS", pbsCapFPS ? 1 : 0);
			PlayerPrefs.SetInt("pprefsShowHit", pprefsShowHit ? 1 : 0);
			PlayerPrefs.SetInt("pprefsFillEmptyHumanSlots", pprefsFillEmptyHumanSlots ? 1 : 0);
			PlayerPrefs.SetInt("displayTurretInfo", displayTurretInfo ? 1 : 0);
			PlayerPrefs.SetInt("pbsCastShadows", pbsCastShadows);
			PlayerPrefs.SetInt("pprefsWhichLevel", pprefsWhichLevel);
			PlayerPrefs.SetInt("windType", windType);
			PlayerPrefs.SetInt("pprefsGameDifficulty", pprefsGameDifficulty);
			PlayerPrefs.SetInt("pprefsWhichTurret", pprefsWhichTurret);
			PlayerPrefs.SetInt("pprefsUseMouse", pprefsUseMouse ? 1 : 0);
			PlayerPrefs.SetString("pprefsIP", pprefsIP);
			PlayerPrefs.SetInt("pprefsServerReqPW", pprefsServerReqPW ? 1 : 0);
			PlayerPrefs.SetString("pprefsServerPW", pprefsServerPW);
			PlayerPrefs.SetInt("pprefsCPUOpponents", pprefsCPUOpponents);
			PlayerPrefs.SetInt("pprefsNumberPlayers", pprefsNumberPlayers);
			PlayerPrefs.SetString("pprefsEmail", pprefsEmail);
			PlayerPrefs.SetString("pprefsUserName", pprefsUserName);
			PlayerPrefs.SetString("pprefsIM1", pprefsIM1);
			PlayerPrefs.SetString("pprefsIM2", pprefsIM2);
			PlayerPrefs.SetString("pprefsIM3", pprefsIM3);
			PlayerPrefs.SetString("pprefsIM4", pprefsIM4);
			PlayerPrefs.SetString("pprefsIM5", pprefsIM5);
			PlayerPrefs.SetString("pprefsIM6", pprefsIM6);
			PlayerPrefs.SetString("pprefsIM7", pprefsIM7);
			PlayerPrefs.SetString("pprefsIM8", pprefsIM8);
		}
	}

	public void SendIM(int which)
	{
		// Prefixes the sender name and picks one of the first five preset messages. Any other
		// number sends announcementTxt without the prefix, which is how IveBeenKilled broadcasts
		// through SendIM(1000). DisplayMessage then shows the text on every peer, including this
		// one.
		string msg = pprefsUserName + ": ";
		switch (which)
		{
			case 1: msg += pprefsIM1; break;
			case 2: msg += pprefsIM2; break;
			case 3: msg += pprefsIM3; break;
			case 4: msg += pprefsIM4; break;
			case 5: msg += pprefsIM5; break;
			default: msg = announcementTxt; break;
		}
		networkView.RPC("DisplayMessage", RPCMode.All, msg);
	}

	[RPC]
	public void DisplayMessage(string msg)
	{
		playerBrain.nwFeedbackTxt = msg;
	}

	[RPC]
	public IEnumerator CPULastTurretStanding()
	{
		yield return new WaitForSeconds(3);
	}

	public void PracticeModeOver()
	{
		// Frees the cursor, stops game audio and loads the main menu with menuState "setup"; this
		// object survives the load, so the menu can read that state.
		Screen.showCursor = true;
		Screen.lockCursor = false;
		endGame = false;
		SoundManager.instSM.StopGameAudio();
		menuState = "setup";
		Application.LoadLevel("01MainMenu");
	}

	[RPC]
	public IEnumerator GameOverForPlayers()
	{
		// Stops the timer and sets gameOver before its first yield, so Update's end checks stop at
		// once. It then plays out the end sequence over about 2.5 seconds.
		menuState = "gamescore";
		gamePaused = false;
		runGameTimer = false;
		gameOver = true;
		// Clients never run the server's out-of-time check, so they rebuild outOfTime from the
		// timeLeft the server synced.
		if (Network.isClient)
			outOfTime = timeLeft < 1 && pprefsGameDifficulty == 1;	// the timer as the server syncs it
		Screen.showCursor = true;
		Screen.lockCursor = false;

		// A dead player skips the dialog, scoring and camera move, and goes straight to stopping
		// audio and restarting LevelBoot.
		if (!playerIsDead)
		{
			endGameDialog = true;
			beginPlay = false;
			yield return new WaitForSeconds(1f);

			// CalculateGameScore reads outOfTime and playerIsDead, so both are set by this point.
			// Mode 1 then shows the out-of-time art; mode 2 shows the last-turret art and plays
			// its sound.
			CalculateGameScore();
			displayGUI = false;
			if (playerBrain)
				playerBrain.HideShite();
			if (outOfTime)
			{
				endGameDialogMode = 1;
			}
			else
			{
				SoundManager.instSM.PlayMenuSoundFX("lastTurret");
				endGameDialogMode = 2;
			}
			yield return new WaitForSeconds(1.5f);

			// Requires an object tagged MainCamera that carries MainPanoCameraLogic.
			GameObject mainCam = GameObject.FindWithTag("MainCamera");
			StartCoroutine(mainCam.GetComponent<MainPanoCameraLogic>().SetOverviewCam());
			playerBrain.SetMyLayerMask("player");
		}

		SoundManager.instSM.StopGameAudio();
		levelBrain.StartCoroutine(levelBrain.LevelBoot());
	}

	public Rect ScreenSizeBasedRect(float percsX, float percsY, float percsW, float percsH)
	{
		// Converts screen fractions into a rect whose x and y are measured back from the right and
		// bottom edges; a fraction of 0 pins to the left or top. For example, on 800x600, (0.25,
		// 0, 0.2, 0.1) gives x 600, y 0, width 160 and height 60.
		int width = Screen.width;
		int height = Screen.height;
		Rect rect = new Rect();
		if (percsX == 0f)
			rect.x = 0f;
		else
			rect.x = width - width * percsX;
		if (percsY == 0f)
			rect.y = 0f;
		else
			rect.y = height - height * percsY;
		rect.width = Mathf.Round(width * percsW);
		rect.height = Mathf.Round(height * percsH);
		return rect;
	}

	private void DoAreYouSure()
	{
		GUI.BeginGroup(new Rect(0, 0, 400, 250));
		GUILayout.Space(15);
		GUILayout.Label("Are you sure you want to abort the game?");
		// Buttons appear only while networked; offline, the prompt has no buttons and Escape in
		// Update closes it.
		if (Network.peerType != NetworkPeerType.Disconnected)
		{
			GUILayout.Space(10);
			if (Network.isServer && !isClaytons)
			{
				GUILayout.Label("If you disconnect, all players will be disconnected!");
				GUILayout.Space(5);
			}
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Cancel", "lefttab"))
			{
				Screen.showCursor = false;
				Screen.lockCursor = true;
				endGame = false;
			}
			string leaveText;
			if (Network.isServer)
				leaveText = "Stop Game...";
			else
				leaveText = "Leave Game...";
			if (GUILayout.Button(leaveText, "righttab"))
			{
				isClaytons = false;
				beginPlay = false;
				if (playerTurret)
				{
					// Clears this player's buffered RPCs in group myGroup and network-destroys the
					// turret before disconnecting, so other peers drop it.
					Network.RemoveRPCs(Network.player, myGroup);
					Network.Destroy(playerTurret);
				}
				Network.Disconnect();
				endGame = false;
			}
			GUILayout.EndHorizontal();
		}
		GUILayout.FlexibleSpace();
		GUI.EndGroup();
	}

	public void DoNetworkGameOver()
	{
		// Draws a game-over notice and, while connected, a button that disconnects and clears
		// endGame.
		inst.isClaytons = false;
		GUILayout.Space(10);
		GUILayout.Label("This Network Game Is Over");
		if (Network.peerType != NetworkPeerType.Disconnected)
		{
			GUILayout.Space(5);
			GUILayout.BeginHorizontal();
			if (GUILayout.Button("Back To Main Setup", "righttab"))
			{
				Network.Disconnect();
				endGame = false;
			}
			GUILayout.EndHorizontal();
		}
	}

	private void DoEndGameDialog()
	{
		inst.isClaytons = false;
		// Mode 1 draws gameOverGfx[0] and mode 2 draws gameOverGfx[1] in a 512x200 box; mode 3
		// draws gameOverGfx[2] in a 256x300 box; mode 0 draws nothing.
		switch (endGameDialogMode)
		{
			case 1:
				GUI.Box(new Rect(Screen.width * 0.5f - 256, Screen.height * 0.5f - 64, 512, 200), gameOverGfx[0], "blankbox");
				GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f + 65, 300, 40), "Hit Escape To Exit Game", "labelmed2");
				break;
			case 2:
				GUI.Box(new Rect(Screen.width * 0.5f - 256, Screen.height * 0.5f - 64, 512, 200), gameOverGfx[1], "blankbox");
				GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f + 65, 300, 40), "Hit Escape To Exit Game", "labelmed2");
				break;
			case 3:
				GUI.Box(new Rect(Screen.width * 0.5f - 128, Screen.height * 0.5f - 128, 256, 300), gameOverGfx[2], "blankbox");
				GUI.Label(new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f + 130, 300, 40), "Hit Escape To Exit Game", "labelmed2");
				break;
		}
	}

	private void DoPausedDialog()
	{
		GUI.BeginGroup(mediumDialog);
		GUILayout.Space(20);
		GUILayout.Label("hit 'P' to resume game");
		GUI.EndGroup();
	}

	private void DoGlobalAlertDialog()
	{
		GUI.BeginGroup(new Rect(0, 0, 480, 290));
		GUILayout.Space(15);
		GUILayout.Label(gAlertText);
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("OK", "righttab"))
		{
			SoundManager.instSM.PlayMenuSoundFX("buttonClick");
			// "abort" tears down the turret as the abort dialog does, and "ok" unregisters a
			// hosting server from the master server. Any other mode only closes the alert.
			if (gAlertMode == "abort")
			{
				isClaytons = false;
				beginPlay = false;
				if (playerTurret)
				{
					Network.RemoveRPCs(Network.player, myGroup);
					Network.Destroy(playerTurret);
				}
				Network.Disconnect();
				endGame = false;
			}
			else if (gAlertMode == "ok")
			{
				isClaytons = false;
				beginPlay = false;
				if (Network.isServer)
					MasterServer.UnregisterHost();
				Network.Disconnect();
				endGame = false;
			}
			// The alert fields are cleared so the next alert starts empty.
			showGlobalAlert = false;
			gAlertText = "";
			gAlertMode = "";
		}
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUI.EndGroup();
	}

	public void GameStartLogic()
	{
		// At difficulty 1, targetPlayers starts false; IveBeenKilled switches it on once one CPU
		// turret or fewer remains.
		if (pprefsGameDifficulty == 1)
			targetPlayers = false;
		ResetScoreVariables();
		SoundManager.instSM.StopMenuAudio();
		numOfHealthAtStart = numCPUsSpawn;
		bomberLaunched = false;
		bonusSpawned = false;
		menuState = "playing";
		isUsingMouseControl = pprefsUseMouse;
	}

	public string ReturnLevelName()
	{
		// Returns a fixed scene name and records the display name that CalculateGameScore prints
		// as LEVEL.
		scoreAndStats["level"] = "Canyons";
		return "02Canyons";
	}

	public void SetPtrToOverlay(GUITexture bg)
	{
		overlayTexture = bg;
	}

	public string TurretStringer(int which)
	{
		// Maps 0..3 to a team name; any other value yields null.
		string turret = null;
		switch (which)
		{
			case 0: turret = "Goodguys"; break;
			case 1: turret = "Reds"; break;
			case 2: turret = "Spacemen"; break;
			case 3: turret = "Tinmen"; break;
		}
		return turret;
	}

	public IEnumerator PostScore()
	{
		// CalculateGameScore must run first to fill fscore and last. Only the user-entered strings
		// and the level name are URL-escaped; the stats go in as their ToString text.
		string url = "http://scoreboard.example/turretwars/post_score_20.asp?";
		url += "score=" + scoreAndStats["fscore"]
			+ "&killed_h=" + scoreAndStats["destroyedH"]
			+ "&fought_h=" + scoreAndStats["foughtH"]
			+ "&killed_c=" + scoreAndStats["destroyedC"]
			+ "&fought_c=" + scoreAndStats["foughtC"]
			+ "&difficulty=" + pprefsGameDifficulty
			+ "&time=" + scoreAndStats["time"]
			+ "&name=" + WWW.EscapeURL(pprefsUserName)
			+ "&last=" + scoreAndStats["last"]
			+ "&turrets=" + pprefsWhichTurret
			+ "&ver=" + vn
			+ "&env=" + WWW.EscapeURL(LevelStringer(levelPlayedNow))
			+ "&email=" + WWW.EscapeURL(pprefsEmail)
			+ "&userid=" + WWW.EscapeURL(pprefsUserId)
			+ "&shotsfired=" + scoreAndStats["shots"]
			+ "&radiusblast=" + scoreAndStats["radius"]
			+ "&directhits=" + scoreAndStats["hits"]
			+ "&bombers=" + scoreAndStats["bombers"]
			+ "&dropships=" + scoreAndStats["dropship"]
			+ "&hbunker=" + scoreAndStats["health"]
			+ "&mbunker=" + scoreAndStats["nuke"]
			+ "&sbunker=" + scoreAndStats["shield"]
			+ "&cbunker=" + scoreAndStats["radar"]
			+ "&mibunker=" + scoreAndStats["missile"]
			+ "&mhbunker=" + scoreAndStats["mhealth"];
		WWW www = new WWW(url);
		yield return www;
		// postDone becomes true only when the request finishes without an error.
		postDone = www.error == null;
	}

	public IEnumerator GettingRanks()
	{
		// rankStr is replaced by the comma-split reply only when that reply ends in "@". Any other
		// successful reply leaves this single empty entry.
		rankStr = new string[] { "" };
		string url = "http://scoreboard.example/turretwars/get_stats_MP_110.asp?userid=" + WWW.EscapeURL(pprefsUserId);
		WWW www = new WWW(url);
		yield return www;
		if (www.error != null)
		{
			rankStr = new string[] { "Unable to connect to the server" };
		}
		else
		{
			string data = WWW.UnEscapeURL(www.data);
			if (data.EndsWith("@"))
				rankStr = data.Split(',');
		}
	}

	public IEnumerator GettingHighScores(string which)
	{
		scoreStr = "";
		// Set before WhichHighScores builds the query, because its enemies parameter reads
		// foughtC.
		scoreAndStats["foughtC"] = numCPUsSpawn;
		WWW www = new WWW(WhichHighScores(which));
		yield return www;
		if (www.error != null)
			scoreStr = "Unable to connect to the server";
		else
			scoreStr = WWW.UnEscapeURL(www.data);
	}

	public string WhichHighScores(string which)
	{
		string url = null;
		// "highscores" and "mystats" build the same query, and the second adds the user id. Any
		// other value returns null.
		if (which == "highscores")
		{
			url = "http://scoreboard.example/turretwars/get_score_20.asp?diff=" + pprefsGameDifficulty
				+ "&live=1"
				+ "&env=" + WWW.EscapeURL(LevelStringer(inst.pprefsWhichLevel))
				+ "&turrets=" + pprefsWhichTurret
				+ "&enemies=" + scoreAndStats["foughtC"];
		}
		else if (which == "mystats")
		{
			url = "http://scoreboard.example/turretwars/get_score_20.asp?diff=" + pprefsGameDifficulty
				+ "&live=1"
				+ "&env=" + WWW.EscapeURL(LevelStringer(inst.pprefsWhichLevel))
				+ "&turrets=" + pprefsWhichTurret
				+ "&enemies=" + scoreAndStats["foughtC"]
				+ "&userid=" + WWW.EscapeURL(pprefsUserId);
		}
		return url;
	}

	public string LevelStringer(int which)
	{
		// Maps 0..8 to the level names sent as the env parameter; other values return null.
		string level = null;
		switch (which)
		{
			case 0: level = "AlpineLevel"; break;
			case 1: level = "SnowLevel"; break;
			case 2: level = "CanyonLevel"; break;
			case 3: level = "MonolithLevel"; break;
			case 4: level = "FaultlineLevel"; break;
			case 5: level = "IslandsLevel"; break;
			case 6: level = "LavaLevel"; break;
			case 7: level = "MoonLevel"; break;
			case 8: level = "RingLevel"; break;
		}
		return level;
	}

	public void CalculateGameScore()
	{
		float radiusPerc = 0f;
		float hitsPerc = 0f;
		float humansPerc = 0f;
		float cpusPerc = 0f;

		// Each ratio is computed only when its numerator is positive and otherwise stays 0; for
		// example, 5 hits from 20 shots gives 25.00.
		if (Convert.ToSingle(scoreAndStats["shots"]) > 0)
		{
			radiusPerc = Convert.ToSingle(scoreAndStats["radius"]) / Convert.ToSingle(scoreAndStats["shots"]) * 100;
			hitsPerc = Convert.ToSingle(scoreAndStats["hits"]) / Convert.ToSingle(scoreAndStats["shots"]) * 100;
		}
		if (Convert.ToSingle(scoreAndStats["destroyedH"]) > 0)
			humansPerc = Convert.ToSingle(scoreAndStats["destroyedH"]) / Convert.ToSingle(scoreAndStats["foughtH"]) * 100;
		if (Convert.ToSingle(scoreAndStats["destroyedC"]) > 0)
			cpusPerc = Convert.ToSingle(scoreAndStats["destroyedC"]) / Convert.ToSingle(scoreAndStats["foughtC"]) * 100;

		// Final score is the kill score plus the last-standing bonus, rounded survival time, and
		// bomber and drop-ship bonuses. For example, iscore 1200 at difficulty 2, alive and in
		// time, gives 8700; time 95.6 adds 96 for 8796; bscore 0 and dscore 12000 then give 20796.
		scoreAndStats["fscore"] = scoreAndStats["iscore"];
		// The last-standing bonus applies only to a living player who did not run out of time.
		// Difficulty 0 has no case, so it adds nothing and leaves last unchanged.
		if (!playerIsDead)
		{
			if (!outOfTime)
			{
				switch (pprefsGameDifficulty)
				{
					case 1:
						scoreAndStats["fscore"] = Convert.ToInt32(scoreAndStats["fscore"]) + 5000;
						scoreAndStats["last"] = 5000;
						break;
					case 2:
						scoreAndStats["fscore"] = Convert.ToInt32(scoreAndStats["fscore"]) + 7500;
						scoreAndStats["last"] = 7500;
						break;
					case 3:
						scoreAndStats["fscore"] = Convert.ToInt32(scoreAndStats["fscore"]) + 10000;
						scoreAndStats["last"] = 10000;
						break;
					case 4:
						scoreAndStats["fscore"] = Convert.ToInt32(scoreAndStats["fscore"]) + 15000;
						scoreAndStats["last"] = 15000;
						break;
				}
			}
			else
			{
				scoreAndStats["last"] = 0;
			}
		}
		// From here on, fscore is stored as a float.
		scoreAndStats["fscore"] = Convert.ToSingle(scoreAndStats["fscore"]) + Mathf.Round(Convert.ToSingle(scoreAndStats["time"]));
		scoreAndStats["fscore"] = Convert.ToSingle(scoreAndStats["fscore"]) + Convert.ToSingle(scoreAndStats["bscore"]);
		scoreAndStats["fscore"] = Convert.ToSingle(scoreAndStats["fscore"]) + Convert.ToSingle(scoreAndStats["dscore"]);

		scoreStr = "";
		// Builds the tab-aligned score sheet with counts padded to 2 characters and bonus points
		// to 5. turretNames needs an entry at pprefsWhichTurret.
		scoreStr += "TURRET TEAM:\t" + turretNames[pprefsWhichTurret] + "\n";
		scoreStr += "LEVEL:\t\t\t" + scoreAndStats["level"] + "\n";
		scoreStr += "DIFFICULTY:\tDemo\n";
		scoreStr += "\n";
		scoreStr += "FOUGHT HUMANs:\t\t" + scoreAndStats["foughtH"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "DESTROYED HUMANs:\t" + scoreAndStats["destroyedH"].ToString().PadLeft(2, ' ') + " (" + humansPerc.ToString("0.00").PadLeft(6, ' ') + "%)\n";
		scoreStr += "FOUGHT CPUs:\t\t\t" + scoreAndStats["foughtC"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "DESTROYED CPUs:\t\t" + scoreAndStats["destroyedC"].ToString().PadLeft(2, ' ') + " (" + cpusPerc.ToString("0.00").PadLeft(6, ' ') + "%)\n";
		scoreStr += "\n";
		scoreStr += "HEALTH BUNKERS:\t\t" + scoreAndStats["health"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "MEGABLAST BUNKERS:\t" + scoreAndStats["nuke"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "SHIELD BUNKER:\t\t" + scoreAndStats["shield"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "MISSILE BUNKER:\t\t" + scoreAndStats["missile"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "MEGAHEALTH BUNKER:\t" + scoreAndStats["mhealth"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "SATELLITE DISHES:\t" + scoreAndStats["radar"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "RADIUS BLAST HITS:\t" + scoreAndStats["radius"].ToString().PadLeft(2, ' ') + " (" + radiusPerc.ToString("0.00").PadLeft(6, ' ') + "%)\n";
		scoreStr += "DIRECT HITS:\t\t\t" + scoreAndStats["hits"].ToString().PadLeft(2, ' ') + " (" + hitsPerc.ToString("0.00").PadLeft(6, ' ') + "%)\n";
		scoreStr += "TOTAL SHOTS FIRED:\t" + scoreAndStats["shots"].ToString().PadLeft(2, ' ') + "\n";
		scoreStr += "\n";
		scoreStr += "BONUS: BOMBERS:\t\t" + scoreAndStats["bombers"].ToString().PadLeft(2, ' ') + "\t" + scoreAndStats["bscore"].ToString().PadLeft(5, ' ') + "\n";
		scoreStr += "BONUS: DROPSHIPS:\t" + scoreAndStats["dropship"].ToString().PadLeft(2, ' ') + "\t" + scoreAndStats["dscore"].ToString().PadLeft(5, ' ') + "\n";
		scoreStr += "BONUS: LAST STANDING:\t" + scoreAndStats["last"].ToString().PadLeft(5, ' ') + "\n";
		scoreStr += "BONUS: TIME SURVIVED:\t" + Mathf.Round(Convert.ToSingle(scoreAndStats["time"])).ToString().PadLeft(5, ' ') + " secs";

		lastGameStats = "Your Game Stats\n";
		lastGameStats += scoreStr;
	}

	public void SetWindForDifficulty()
	{
		// Difficulties 0 and 1 map to calm, 2 to breeze, and 3 and 4 to strong. An out-of-range
		// difficulty keeps the current windType, and windTxt then shows the chosen name.
		switch (pprefsGameDifficulty)
		{
			case 0: windType = 0; break;
			case 1: windType = 0; break;
			case 2: windType = 1; break;
			case 3: windType = 3; break;
			case 4: windType = 3; break;
		}
		windTxt = windTypes[windType];
	}

	public void IveBeenKilled(UnityScript.Lang.Array killersNames, int score, int whatTurret, string deadName)
	{
		// killersNames needs at least two entries: [1] is printed here, and [0] is checked for
		// "CPU" and later matched against igID.
		announcementTxt = killersNames[1] + " just killed " + deadName + "!";
		SendIM(1000);
		// whatTurret 0 marks a CPU victim, and its count drops. A killer whose first name lacks
		// "CPU" adds timeBonuses[2] * 2 = 80 seconds.
		if (whatTurret == 0)
		{
			if (killersNames[0].ToString().IndexOf("CPU") == -1)
				inst.timeAdded += inst.timeBonuses[2] * 2;
			cpuTurretCount--;
			if (pprefsGameDifficulty == 1 && cpuTurretCount <= 1)
				targetPlayers = true;
		}
		string names = StringBuilder(killersNames);
		// With isClaytons set, the credit is applied locally instead of through an RPC.
		if (isClaytons)
			SuccessfulKillToPlayer(score, names, whatTurret);
		else
			networkView.RPC("SuccessfulKillToPlayer", RPCMode.All, score, names, whatTurret);
	}

	[RPC]
	public void SuccessfulKillToPlayer(int amt, string killersNames, int who)
	{
		// Runs on every peer, but only the peer whose igID equals the first name in the list
		// records the kill. who 1 counts a human, any other value counts a CPU, and amt adds to
		// iscore.
		string[] names = killersNames.Split(',');
		if (names[0] == igID)
		{
			if (who == 1)
				scoreAndStats["destroyedH"] = Convert.ToInt32(scoreAndStats["destroyedH"]) + 1;
			else
				scoreAndStats["destroyedC"] = Convert.ToInt32(scoreAndStats["destroyedC"]) + 1;
			scoreAndStats["iscore"] = Convert.ToInt32(scoreAndStats["iscore"]) + amt;
		}
	}

	public string StringBuilder(UnityScript.Lang.Array ary)
	{
		// Joins the items with commas and no trailing comma; for example, items A and B give
		// "A,B", and an empty array gives "".
		string joined = "";
		int total = ary.length;
		int index = 1;
		foreach (object item in ary)
		{
			joined += item.ToString();
			if (index < total)
				joined += ",";
			index++;
		}
		return joined;
	}

	public void ResetScoreVariables()
	{
		// Zeroes every key Main creates except "level", so the level name carries over between
		// matches.
		scoreAndStats["foughtH"] = 0;
		scoreAndStats["destroyedH"] = 0;
		scoreAndStats["foughtC"] = 0;
		scoreAndStats["destroyedC"] = 0;
		scoreAndStats["killed"] = 0;
		scoreAndStats["health"] = 0;
		scoreAndStats["nuke"] = 0;
		scoreAndStats["shield"] = 0;
		scoreAndStats["missile"] = 0;
		scoreAndStats["mhealth"] = 0;
		scoreAndStats["radar"] = 0;
		scoreAndStats["radius"] = 0;
		scoreAndStats["hits"] = 0;
		scoreAndStats["shots"] = 0;
		scoreAndStats["iscore"] = 0;
		scoreAndStats["bombers"] = 0;
		scoreAndStats["bscore"] = 0;
		scoreAndStats["dropship"] = 0;
		scoreAndStats["dscore"] = 0;
		scoreAndStats["last"] = 0;
		scoreAndStats["time"] = 0;
		scoreAndStats["fscore"] = 0;
	}

	public void IncreaseTimeRemaining(string mode)
	{
		// "dh" adds the full difficulty bonus and "bd" adds a quarter, rounded down; for example,
		// 30 / 4 = 7 at difficulty 3. Nothing is added once timeLeft reaches 939, and additions
		// wait in timeAdded until RunTimer applies them.
		if (mode == "dh")
		{
			if (timeLeft < 939)
				timeAdded += timeBonuses[pprefsGameDifficulty];
		}
		else if (mode == "bd")
		{
			if (timeLeft < 939)
				timeAdded += timeBonuses[pprefsGameDifficulty] / 4;
		}
	}

	public void SetIcon(string which)
	{
		// The server applies the change itself and sends it to the others, while a client sends it
		// to all peers including itself. Either way, each peer runs SetIconNow once per call.
		if (Network.isServer)
			SetIconNow(which);
		networkView.RPC("SetIconNow", Network.isServer ? RPCMode.Others : RPCMode.All, which);
	}

	[RPC]
	public void SetIconNow(string which)
	{
		// "bomber" sets bomberLaunched, and "bonus" sets bonusSpawned and plays the spawn sound;
		// other values do nothing.
		if (which == "bomber")
		{
			bomberLaunched = true;
		}
		else if (which == "bonus")
		{
			bonusSpawned = true;
			SoundManager.instSM.PlaySoundFX("spawnedBonus");
		}
	}

	public void ResetIcon(string which)
	{
		// Same routing as SetIcon, but it clears the flag on every peer.
		if (Network.isServer)
			ResetIconNow(which);
		networkView.RPC("ResetIconNow", Network.isServer ? RPCMode.Others : RPCMode.All, which);
	}

	[RPC]
	public void ResetIconNow(string which)
	{
		if (which == "bomber")
		{
			bomberLaunched = false;
		}
		else if (which == "bonus")
		{
			bonusSpawned = false;
			SoundManager.instSM.PlaySoundFX("spawnedBonus");
		}
	}

	public void OnApplicationQuit()
	{
		// Disconnects, restores the time scale, clears the shared reference and writes preferences
		// to PlayerPrefs.
		Network.Disconnect();
		Time.timeScale = 1f;
		inst = null;
		CheckOrSavePrefs("save");
	}

	public IEnumerator WLog(int verNo, int gameID, string msg, bool styled)
	{
		// Posts a diagnostic message as a form and awaits the response without inspecting it. When
		// styled is set, the comma-separated parts become HTML lines: the first bold, the second
		// italic, middle ones followed by a break, and the last plain. For example, "a, b, c"
		// gives "<b>a</b><br>\n<i>b</i><br>\nc".
		string url = "http://diagnostics.example/post_debug.asp";
		if (styled)
		{
			string[] parts = msg.Split(',');
			int count = 0;
			int total = parts.Length;
			foreach (string part in parts)
			{
				count++;
				string line = part.Trim();
				if (count == 1)
					msg = "<b>" + line + "</b><br>\n";
				else if (count == 2)
					msg += "<i>" + line + "</i><br>\n";
				else if (count == total)
					msg += line;
				else
					msg += line + "<br>\n";
			}
		}
		WWWForm form = new WWWForm();
		form.AddField("debug", msg);
		form.AddField("gameid", gameID);
		form.AddField("version", verNo);
		WWW www = new WWW(url, form);
		yield return www;
	}

	public void Main()
	{
		// Keeps Update and networking running while the window lacks focus.
		Application.runInBackground = true;
		if (inst == null)
			inst = (Game)FindObjectOfType(typeof(Game));

		// Hashtable.Add throws if a key already exists, so this setup can run only once per
		// instance; later resets use ResetScoreVariables, which assigns instead.
		scoreAndStats.Add("foughtH", 0);
		scoreAndStats.Add("destroyedH", 0);
		scoreAndStats.Add("foughtC", 0);
		scoreAndStats.Add("destroyedC", 0);
		scoreAndStats.Add("killed", 0);
		scoreAndStats.Add("health", 0);
		scoreAndStats.Add("nuke", 0);
		scoreAndStats.Add("shield", 0);
		scoreAndStats.Add("missile", 0);
		scoreAndStats.Add("mhealth", 0);
		scoreAndStats.Add("radar", 0);
		scoreAndStats.Add("radius", 0);
		scoreAndStats.Add("hits", 0);
		scoreAndStats.Add("shots", 0);
		scoreAndStats.Add("iscore", 0);
		scoreAndStats.Add("bombers", 0);
		scoreAndStats.Add("bscore", 0);
		scoreAndStats.Add("dropship", 0);
		scoreAndStats.Add("dscore", 0);
		scoreAndStats.Add("last", 0);
		scoreAndStats.Add("time", 0);
		scoreAndStats.Add("fscore", 0);
		scoreAndStats.Add("level", 0);

		// Fixed point values keyed by bonus or target name.
		bonusesInfo.Add("Health-bunker", 100);
		bonusesInfo.Add("Radar-bunker", 10000);
		bonusesInfo.Add("Missile-bunker", 100);
		bonusesInfo.Add("Nuke-bunker", 100);
		bonusesInfo.Add("MegaHealth-bunker", 100);
		bonusesInfo.Add("Shields-bunker", 100);
		bonusesInfo.Add("Bomber", 15000);
		bonusesInfo.Add("CPU", 100);
		bonusesInfo.Add("Player", 200);
		bonusesInfo.Add("dropship", 12000);
		bonusesInfo.Add("blastRadius", 50);
	}
}
