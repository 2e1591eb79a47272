using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
[RequireComponent(typeof(NetworkView))]
public class NetworkManager : MonoBehaviour {

	//make a GUI SKIN from the project's GUILayout
	public GUISkin s3Menu;
	
	//connection screen vars...
	public string disconnectedLevel = "01MainMenu";
	public LevelSetupLogic levelLogic;
	private Rect aRectToEndAllRects;
	private Vector3 spawnSpot;
	private Quaternion spawnRot;   
	public bool waitingForServer = false;
	public bool clientWaiting = false;
	public bool serverWaiting = false;
	public string gameIDName = "S3TW2";
	public string serverComment;
	public int serverPort = 25002;
	public float timeoutHostList = 0f;
	public float lastHostListRequest = -1000f;               
	public float hostListRefreshTimeout = 10f;
	public int remotePortLAN = 25001; 
	public int listenPortLAN = 25000;
	public Rect connectionWinRect;
	public Rect connectionWinCntRect;
	public Rect nwScrollRect;
	public Rect nwScrollCntRect;
	public int connectionCount = 0;
	public int playerCount = 0;
	public bool servedGameStarted = false;
	public bool connectedToServer = false;
	public bool showDisconnect = false;
	public Rect startButtonPos;
	public Rect abortButtonPos;
	public string boxText;
	public string boxText2;
	private int lastLevelPrefix = 0;
	private string btnTxt;
	private bool waitingForAllPlayers = false;
	private bool gameStartedError = false;
	private string ingameServerFBTxt = "Waiting For All Players To Finish Their Setup\n\nHit ESCAPE to abort";
	private List<NetworkPlayer> acceptedPlayers = new List<NetworkPlayer>();	// the clients counted in playerCount
	
	//on load of level this awake function will setup the net group of players (1)...
	public void Awake() {
		//owned objects are set to all on networkView for start so send to owned group only for standard comms
		networkView.group = 1;
		// This is a 300 by 200 rect centered on the screen.
		aRectToEndAllRects = new Rect(Screen.width * 0.5f - 150, Screen.height * 0.5f - 100, 300, 200);
		connectionWinRect = new Rect(Screen.width * 0.5f - 400, Screen.height * 0.5f - 128, 512, 256);
		connectionWinCntRect = new Rect(0, 0, 512, 256);
		startButtonPos = new Rect(285, 200, 200, 40);
		abortButtonPos = new Rect(20, 200, 200, 40);
	}
	
	//ongui is the keystone of all S3 - this will contain the server/client connection requests and their actions...
	public void OnGUI () {
		GUI.skin = s3Menu;
		// Server and client windows share window id 0; the else-if means only one of them is drawn
		// per frame.
		if(Game.inst.waitngToStart) {			
			GUI.depth = -1;
            if (serverWaiting) {
                if(!Game.inst.isClaytons) {
                    if(Network.peerType != NetworkPeerType.Disconnected) {
                        btnTxt = "Server Started";
                    }
                    else {
                        btnTxt = "Server Initialising";
                    }
                    connectionWinRect = GUI.Window(0, connectionWinRect, id => DoConnectionWindowServer(), btnTxt);
                }
                else {
                    // In isClaytons mode at least one CPU is always spawned, even when 0 opponents
                    // are chosen.
                    if(Game.inst.pprefsCPUOpponents == 0) {
                        Game.inst.numCPUsSpawn = 1;
                    }
                    else {
                        Game.inst.numCPUsSpawn = Game.inst.pprefsCPUOpponents;
                    }
                    if (Network.peerType != NetworkPeerType.Disconnected) {
                        // Old buffered RPCs of both groups are dropped so the buffer holds only
                        // this LoadLevel. The prefix always moves up by one per load.
                        Network.RemoveRPCsInGroup(0);
                        Network.RemoveRPCsInGroup(1);
                        networkView.RPC("LoadLevel", RPCMode.AllBuffered, Game.inst.ReturnLevelName(), lastLevelPrefix + 1);
                    }
                }
			}
			else if(clientWaiting) {
                if (Network.peerType != NetworkPeerType.Disconnected) {
					btnTxt = "Client Connected To Server";	
				}
				else {
					btnTxt = "Client Waiting For Server";	
				}
				connectionWinRect = GUI.Window(0, connectionWinRect, id => DoConnectionWindowClient(), btnTxt);
			}
		}
		if(waitingForAllPlayers == true) {
			GUI.Label(new Rect(Screen.width * 0.5f - 250, 30, 500, 30), ingameServerFBTxt, "labelmed2");
			// Escape while waiting drops the connection and goes back to the setup menu.
			if(Input.GetKeyDown("escape")) {
				waitingForAllPlayers = false;
				Network.Disconnect(); 
				Game.inst.menuState = "setup";
			}
		}
		
	}
	
	//innards of the DoConnectionWindowServer - no big deal...
	void DoConnectionWindowServer () {
		GUI.BeginGroup(connectionWinCntRect);
		GUILayout.Space(5);
		GUILayout.Label(boxText, "labelsml");
		GUILayout.Space(5);
		GUILayout.Label("Level that will be played: Canyons", "labelsml");
		GUILayout.Space(5);
		
		if(Game.inst.isLAN) {
			GUILayout.Label("Your Server's IP Address: "+Network.player.ipAddress, "labelsml");
		}
		GUILayout.Space(5);
		GUILayout.Label("ONCE YOU START THE GAME NO-ONE CAN JOIN", "labelsml");
		GUILayout.Space(5);
		GUILayout.Label(boxText2, "labelsmlred");
		GUILayout.Space(5);
		GUILayout.FlexibleSpace();
		
		bool startBtnEnabled = false;
		if(Network.peerType == NetworkPeerType.Disconnected) {
			boxText = "Server cannot establish a connection!\nMain reason for this is inability to connect to masterserver.\nPlease try again later or try a LAN connection instead\n";
		}
		else {
			boxText = "Server has established a connection.\nPlease wait for players to join.\nOr if no players join, click 'Start Game' to play solo.\n";
			startBtnEnabled = true;
		}
		
		if (GUI.Button(startButtonPos, "Start Game...", "righttab")) {
			if(startBtnEnabled) {
				SoundManager.instSM.PlayMenuSoundFX("buttonClick");
				Game.inst.numCPUsSpawn = Game.inst.pprefsCPUOpponents;
				// Empty human slots become extra CPUs. With 2 CPU opponents, 4 players and
				// playerCount 1, this spawns 2 + (4 - 1) = 5.
				if(Game.inst.pprefsFillEmptyHumanSlots && playerCount < Game.inst.pprefsNumberPlayers) {
					Game.inst.numCPUsSpawn = Game.inst.pprefsCPUOpponents + (Game.inst.pprefsNumberPlayers - playerCount);
				}
				// Starting is refused when connectionCount is exactly 1 and no CPU opponents are
				// set.
				if(connectionCount == 1 && Game.inst.pprefsCPUOpponents == 0) {
					boxText2 = "\nYOU NEED AT LEAST ONE OTHER PLAYER TO CONNECT!\nPlease wait for some players to join or Abort.";
				}
				else {
					// Same buffer clearing as the other start path, so a load never replays stale
					// RPCs.
					Network.RemoveRPCsInGroup(0);
					Network.RemoveRPCsInGroup(1);
					networkView.RPC("LoadLevel", RPCMode.AllBuffered, Game.inst.ReturnLevelName(), lastLevelPrefix + 1);
				}
			}
		}
		
		if (GUI.Button(abortButtonPos, "Abort!", "lefttab")) {
			SoundManager.instSM.PlayMenuSoundFX("buttonClick");
			serverWaiting = false;
			Game.inst.displayGUI = true;
			Network.Disconnect(); 
            // The host is unregistered unless the game is both LAN and isClaytons.
            if(!Game.inst.isLAN || !Game.inst.isClaytons) {
			    MasterServer.UnregisterHost();
            }
			Game.inst.menuState = "setup";	
			boxText2 = String.Empty;
		}
		GUI.EndGroup();
	}
	
	//innards of the DoConnectionWindowClient - no big deal...
	void DoConnectionWindowClient () {
		GUI.BeginGroup(connectionWinCntRect);
		GUILayout.Space(10);
		GUILayout.Label(boxText2, "labelsml");
		if (GUI.Button(abortButtonPos, "Abort!", "lefttab")) {
			SoundManager.instSM.PlayMenuSoundFX("buttonClick");
			Network.Disconnect();
			clientWaiting = false;
			Game.inst.displayGUI = true;
			Game.inst.menuState = "join";	
			boxText2 = String.Empty;
		}
		GUI.EndGroup();
	}
	
	//innards of the DoWaitingForServerGUI - no big deal...
	void DoWaitingForServerGUI () {
		GUILayout.Space(5);
		GUILayout.Label("Please wait while Server sets up the playing field", "labelsml");
	}
	
	[RPC]
    public IEnumerator LoadLevel(string level, int levelPrefix) {
		waitingForAllPlayers = true;
		Game.inst.waitngToStart = false;
		servedGameStarted = true;
		lastLevelPrefix = levelPrefix;
		// Group 0 sending and the whole message queue stay off until the new level exists, so
		// nothing is applied to or sent from objects of the old scene.
		Network.SetSendingEnabled(0, false);
        Network.isMessageQueueRunning = false;
        // Network views of the new level get this prefix, so messages still tagged with the
        // previous prefix are ignored.
        Network.SetLevelPrefix(levelPrefix);
        Application.LoadLevel(level);
        // Application.LoadLevel finishes only at the end of the frame, so two frames pass before
        // messages are let through again.
        yield return null;
        yield return null;
        Network.isMessageQueueRunning = true;
		Network.SetSendingEnabled(0, true);
		
		// Every object in the loaded scene gets OnNetworkLoadedLevel; DontRequireReceiver lets
		// objects without that method be skipped without an error.
		foreach (GameObject go in FindObjectsOfType(typeof(GameObject))) {
			go.SendMessage("OnNetworkLoadedLevel", SendMessageOptions.DontRequireReceiver);
		}
    }
	
	// Player connected to server
	public void OnPlayerConnected(NetworkPlayer p) {
		if(servedGameStarted) {
			networkView.RPC("YouCannotConnect", p, "Game has started! Sorry please find another server.");
		}
		else {
			SoundManager.instSM.PlayMenuSoundFX("playerConnected");
			// Count first, then undo if over the limit, so playerCount never exceeds
			// pprefsNumberPlayers. With 4 allowed, a fifth client makes it 5, it goes back to 4
			// and that client is refused.
			playerCount += 1;
			if(playerCount > Game.inst.pprefsNumberPlayers) {
				playerCount -= 1;
				networkView.RPC("YouCannotConnect", p, "Server is full! Please try another server.");
			}
			else {
				acceptedPlayers.Add(p);
				networkView.RPC("YouCanConnect", p, "Server has accepted your connection! Now please wait while server waits for other players or finishes its setup\n");
			}
		}
	}
    
    // No spawn available
    [RPC]
    public void YouCannotConnect(string msg) {
        Game.inst.gAlertText = msg;
        gameStartedError = true;
        Network.Disconnect();
        Game.inst.menuState = "join";
    }
	
	// If there are still spawns add our user to the server count
	[RPC]
	public void YouCanConnect(string message) {
		boxText2 = boxText2 + message;
		connectedToServer = true;
		if(connectedToServer) {
			Game.inst.beginPlay = false;
			Game.inst.menuState = "playing";
			networkView.RPC("AnnounceToServer", RPCMode.Server, Network.player, Game.inst.pprefsUserName);
		}
	}

	public IEnumerator OnNetworkLoadedLevel()
    {
		// LevelSetupLogic belongs to the newly loaded scene, so it is looked up again after every
		// load.
		levelLogic = (LevelSetupLogic)FindObjectOfType(typeof(LevelSetupLogic));
		if (Network.isServer) {
			Game.inst.myGroup += 1;
			levelLogic.LoadUpWPs();
			yield return new WaitForSeconds(0);
			yield return null;
			// The server's own turret is spawned before the CPU turrets, and SetUpLevel runs only
			// after both.
			levelLogic.SpawnPlayerTurret(levelLogic.PickASpot(0), Game.inst.myGroup);	// Server spawn the turret here 

			yield return new WaitForSeconds(0);
			yield return null;
			levelLogic.SpawnCPUTurrets();
			
			//finish off the level setup...
			yield return new WaitForSeconds(0);						//yay net group stable this wwaitfoseconds - but keeping for safety
			yield return null;
			levelLogic.SetUpLevel();			

			// server shall wait for all the users to be spawned (loaded) then send wind, and start the game
            StartCoroutine(WaitingToStartGame());
		}
		else if (Network.isClient) {
			if(connectedToServer) {
				waitingForServer = true;
				yield return new WaitForSeconds(3);			//**** some time to let all the battle types get their setup		
				// Checked again because a disconnect during the 3 second wait clears
				// connectedToServer in OnDisconnectedFromServer.
				if(connectedToServer) {
					networkView.RPC("AskForSpawnPosition", RPCMode.Server, Network.player);
				}
			}			
		}
    }
	
	// a client announces itself to the server once accepted
	[RPC]
	public void AnnounceToServer(NetworkPlayer np, string n) {
		connectionCount += 1;
		// With 4 players allowed and 1 client announced, this shows 4 - 1 + 1 = 4.
		boxText2 = boxText2 + "Number of clients left to join: " + (Game.inst.pprefsNumberPlayers - connectionCount + 1) + "\n";
		boxText2 = boxText2 + n + " has connected to me @ " + np.ipAddress.ToString() + "\n";
	}
	
	public IEnumerator WaitingToStartGame() {
		// WaitForSeconds(0) makes this poll once per frame until every announced client has a
		// turret.
		while(Game.inst.playerTurretCount < connectionCount) {	// in coop play - wait for all spawned
            yield return new WaitForSeconds(0);
        }
		if(!Game.inst.isLAN || !Game.inst.isClaytons) {
			MasterServer.UnregisterHost();
		}
		// The extra 3 second wait is only spent when more than one client is connected.
		if(connectionCount > 1) {
		    yield return new WaitForSeconds(3);						//wait for possible last rpc's to cut in
		}
		Game.inst.windStrength = levelLogic.SetUpWind();
		Game.inst.SetWindForDifficulty();
		// RPCMode.All makes the server run SetInGameGlobals as well, so it uses the same wind and
		// difficulty as the clients.
		networkView.RPC("SetInGameGlobals", RPCMode.All, Game.inst.windType, Game.inst.windStrength, 
							Game.inst.pprefsGameDifficulty, Game.inst.pprefsWhichLevel); //send wind to all
		yield return new WaitForSeconds(0);	
		Game.inst.beginPlay = true;												//commence game play with some count down
		Game.inst.CountDownTimer();
	}
	
	//in game sets - wind and numbers of turrets                    
	[RPC]
	public void SetInGameGlobals(int wt, Vector3 ws, int diff, int lvl) {	//wind direction and strength
		Game.inst.windType = wt;
		Game.inst.windStrength = ws;
		Game.inst.pprefsGameDifficulty = diff;
		Game.inst.SetWindForDifficulty();
		// With 3 CPU turrets and 2 player turrets this gives 3 + 2 - 1 = 4.
		Game.inst.totalTurretsThisGame = Game.inst.cpuTurretCount + Game.inst.playerTurretCount - 1;
		Game.inst.levelPlayedNow = lvl;
		Game.inst.scoreAndStats["foughtC"] = Game.inst.cpuTurretCount;
		Game.inst.scoreAndStats["foughtH"] = Game.inst.playerTurretCount - 1;	
	    waitingForServer = false;
		Game.inst.beginPlay = true;	//off we go
		waitingForAllPlayers = false;
	}
	
	// Get a spawn position from the server
	[RPC]
	public IEnumerator AskForSpawnPosition(NetworkPlayer np){		//wait for setup to finish + network stable
		// One frame passes before levelLogic is used to pick a spot.
		yield return null;
		yield return new WaitForSeconds(0);					//note CRITICAL  this is important as some random spacing issues cut in 
		Vector3 spawnSpot = levelLogic.PickASpot(0).position; 
		networkView.RPC("MySpawnPosition", np, spawnSpot);			//reproduce player turret location
	}
   
	// Spawn the new player we just got some spawn positions back from the server
	[RPC]
	public IEnumerator MySpawnPosition(Vector3 spot) {					//wait for setup to finish + network stable
		yield return null;
		yield return new WaitForSeconds(0);					//note CRITICAL  this is important as some random spacing issues cut in 
		levelLogic.SpawnClientTurret(spot, Game.inst.myGroup);	// Spawn the player in his spawn position, set team
	}
	
	[RPC]                          
    public void EnableReceiving(NetworkPlayer p) {
        Network.SetReceivingEnabled(p, 0, true);
    }
	
	//when server is initialised send a message back up to the server
	public void OnServerInitialized() {
		// A freshly started server begins with no accepted clients from an earlier session.
		acceptedPlayers.Clear();
		boxText = boxText + "Server initialized and ready\n";
	}
	
	//generic failed masterserver connection if we are playing online - re kick back to setup menu.
	public void OnFailedToConnectToMasterServer(NetworkConnectionError info){
		Debug.Log("Could not connect to master server: " + info);
		boxText2 = "Could not connect to master server: " + info;
	}
    
	//on failed connection, ??shows as success but can't join error???
	public void OnFailedToConnect(NetworkConnectionError info){
		boxText2 = "Sorry couldn't connect to the server. Please try again.\n";
		switch(info) {
			case NetworkConnectionError.InvalidPassword:
				boxText2 +=  "The remote system is using a password and has refused our connection because we did not set the correct password.";
				break;
			case NetworkConnectionError.NATTargetNotConnected:
				boxText2 +=  "NAT target is not connected to the NAT facilitator. Please Abort and try again.";
				break;
			case NetworkConnectionError.NATTargetConnectionLost:
				boxText2 +=  "NAT target has lost the connection. Please Abort and try again.";
				break;
			case NetworkConnectionError.TooManyConnectedPlayers:
				boxText2 += "Server is full! Please try another server.";
				break;
		}
	}
	
	//disconnect the clients and servers - reload start menu - correcting for possible return messages from the server
	public void OnDisconnectedFromServer (NetworkDisconnection info) {
		waitingForServer = false;
		waitingForAllPlayers = false;
		connectedToServer = false;
		if (Network.isClient) {
			// gameStartedError is set by YouCannotConnect, which has already put the refusal
			// message in gAlertText.
			if(!Game.inst.gameOver && gameStartedError) {
				Debug.Log(Game.inst.gAlertText);
	            Game.inst.showGlobalAlert = true;
	            Game.inst.gAlertMode = "abort";
	            Game.inst.gAlertTitle = "Disconnected!";
			}
			else if(!Game.inst.gameOver) {
				switch(info) {
				case NetworkDisconnection.Disconnected:
		            Game.inst.gAlertText = "Game ended by the Server.";
					Debug.Log("Game ended by the Server.");
		            Game.inst.showGlobalAlert = true;
		            Game.inst.gAlertMode = "abort";
		            Game.inst.gAlertTitle = "Disconnected!";
					break;
				case NetworkDisconnection.LostConnection:
		            Game.inst.gAlertText = "Lost connection to server! Please try again later.";
					Debug.Log("Lost connection to server! Please try again later.");
		            Game.inst.showGlobalAlert = true;
		            Game.inst.gAlertMode = "abort";
		            Game.inst.gAlertTitle = "Disconnected!";
					break;
				}
			}
		}
		// Server and client both always return to disconnectedLevel, whatever the disconnect
		// reason.
		Application.LoadLevel(disconnectedLevel);
	}
	
	//got to handle the case when some clients disconnect...
	public void OnPlayerDisconnected(NetworkPlayer np){
		// A client refused by OnPlayerConnected was never added, so its disconnect must not lower
		// playerCount or connectionCount.
		if(!acceptedPlayers.Remove(np)) return;	// a refused client was never counted
        // After the game has started, counts drop only while more than one turret remains, so
        // playerTurretCount never falls below 1 here.
        if(!servedGameStarted || Game.inst.playerTurretCount > 1) {
			playerCount -= 1; 
			if(servedGameStarted) Game.inst.playerTurretCount -= 1;	
			connectionCount -= 1;
			boxText2 = "Number of clients left to join: "+ (Game.inst.pprefsNumberPlayers - connectionCount + 1) +"\n";
			if(servedGameStarted) {
				ingameServerFBTxt = "Player ("+np.ipAddress.ToString()+") has disconnected from me!\n\nHit ESCAPE to abort";
			}
		}
	}
	
	public void Main() {
		DontDestroyOnLoad(this);
	}
	
}
