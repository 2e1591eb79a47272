/*
 * Drives a human player's turret. Only the networkView's owner reads input: it turns the head,
 * pitches the barrel, sets power and fires shells or held missiles, and while a projectile is in
 * flight it steers or detonates it instead. Start tags the turret "Me" for its owner and "Player"
 * on other peers, and the projectile code relies on those tags. The owner also hooks the turret up
 * to the level's camera brain. ProjectileHitSomething is the shooter's callback from the
 * projectile: it sets the feedback line, adds stats and score, and applies bunker bonuses.
 * CheckMyDamage handles death, and OnGUI draws the owner's HUD.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerMainLogic : MonoBehaviour
{
	public Transform turret; // turns left and right
	public Transform barrel; // pitches up and down
	public Transform camPoint; // the main camera sits here, on the barrel
	public PlayerFireControl gunner; // on the barrel's end
	public PlayerDamageControl armourer;
	public int myWorth = 3000; // what my killer scores
	public float turnSpeed = 40;
	public float pitchSpeed = 20;
	public float maxPitchAngle = 80;
	public float barrelAngle = 20; // degrees above level
	public float power = 50; // the shot's muzzle velocity
	public float minPower = 10;
	public float maxPower = 130;
	public float powerSpeed = 20;
	public float missileLockAngle = 15; // how near the turret's heading a target must be
	public int shieldDuration = 30;
	public Texture2D[] armourIcons; // full armour first
	public Texture2D[] smudgeScreens; // lightest damage first
	public LayerMask barrelViewMask = -1;
	public LayerMask playerViewMask = -1;
	public bool camAtBarrel = false;
	public string nwFeedbackTxt = "";
	public int megaBlastsHeld = 0;
	public int missilesHeld = 0;
	public UnityScript.Lang.Array myKiller;

	private MainPanoCameraLogic camBrain;
	private Texture2D armourIcon;
	private bool showHUD = true;

	public void Start()
	{
		// Every peer counts every player turret; PlayerTurretDestroyed takes it back off.
		Game.inst.playerTurretCount++;
		if (networkView.isMine)
		{
			gameObject.tag = "Me";
			Game.inst.playerBrain = this;
			Game.inst.playerTurret = gameObject;
			SyncName();

			// Needs Game.inst.levelBrain to be set already; the camera then rides camPoint on the
			// barrel.
			camBrain = Game.inst.levelBrain.camBrain;
			camBrain.myTurretsBrain = this;
			camBrain.trackingPosition = camPoint;
			gunner.panoCamBrains = camBrain;
			camAtBarrel = true;
			SetMyLayerMask("barrel");

			SetBarrelPitch();
			ChangeGUIArmourIcons(armourer.armour);
			ChangeSmudgeScreens(armourer.armour);
		}
		else
		{
			gameObject.tag = "Player";
		}
	}

	public void SyncName()
	{
		// AllBuffered, so peers that join later still rename the turret and mark it in
		// cpuTargetStateTracker.
		networkView.RPC("DisplayThisName", RPCMode.AllBuffered, Game.inst.pprefsUserName);
	}

	[RPC]
	public void DisplayThisName(string myName)
	{
		this.name = myName;
		// 1 marks this name as a live target; PlayerTurretDestroyed sets it to 0.
		Game.inst.cpuTargetStateTracker[myName] = 1;
	}

	public void Update()
	{
		if (!networkView.isMine)
		{
			return;
		}
		if (!Game.inst.beginPlay || Game.inst.gamePaused || Game.inst.gameOver)
		{
			return;
		}

		Game.inst.scoreAndStats["time"] = Convert.ToSingle(Game.inst.scoreAndStats["time"]) + Time.deltaTime; // time survived

		// taunts, as the taunt editor lists them: keys 3 to 7
		for (int i = 1; i <= 5; i++)
		{
			if (Input.GetKeyDown((i + 2).ToString()))
			{
				Game.inst.SendIM(i);
			}
		}

		// While a shot flies, z and x nudge it and space detonates it; aiming, power and firing
		// wait until it lands.
		if (Game.inst.projectileInFlight)
		{
			if (Input.GetKeyDown("z"))
			{
				gunner.NudgeProjectile("left");
			}
			if (Input.GetKeyDown("x"))
			{
				gunner.NudgeProjectile("right");
			}
			if (Input.GetKeyDown("space"))
			{
				gunner.TellProjectileToSelfDestruct();
			}
			return;
		}

		float h;
		float v;
		if (Game.inst.pprefsUseMouse)
		{
			h = Input.GetAxis("Mouse X");
			v = Input.GetAxis("Mouse Y");
		}
		else
		{
			h = Input.GetAxis("Horizontal");
			v = Input.GetAxis("Vertical");
		}
		turret.Rotate(0, h * turnSpeed * Time.deltaTime, 0);
		// Worked example: with pitchSpeed 20 and v = 1, half a second adds 10 degrees, clamped to
		// between 0 and maxPitchAngle.
		barrelAngle = Mathf.Clamp(barrelAngle + v * pitchSpeed * Time.deltaTime, 0, maxPitchAngle);
		SetBarrelPitch();

		if (Input.GetKey("e"))
		{
			power += powerSpeed * Time.deltaTime;
		}
		if (Input.GetKey("q"))
		{
			power -= powerSpeed * Time.deltaTime;
		}
		power = Mathf.Clamp(power, minPower, maxPower);

		// Fire1 wins over Fire2 in the same frame; a held megablast is spent on the next shell
		// automatically.
		if (Input.GetButtonDown("Fire1"))
		{
			int megaBlast = 0;
			if (megaBlastsHeld > 0)
			{
				megaBlast = 1;
				megaBlastsHeld--;
			}
			Game.inst.projectileInFlight = true;
			HideShite();
			gunner.ShootProjectileNow(megaBlast, power);
		}
		else if (Input.GetButtonDown("Fire2") && missilesHeld > 0)
		{
			missilesHeld--;
			Game.inst.projectileInFlight = true;
			HideShite();
			gunner.LaunchMissile(TurretAimedAt(), power);
		}
	}

	public void SetBarrelPitch()
	{
		Vector3 b = barrel.localEulerAngles;
		// A negative pitch about x raises the barrel, so an angle of 20 is stored as 340.
		b.x = 360 - barrelAngle;
		barrel.localEulerAngles = b;
	}

	// the enemy turret nearest the turret's heading, if one lies within missileLockAngle
	public Transform TurretAimedAt()
	{
		Transform aimedAt = null;
		// Starting from missileLockAngle, only targets strictly inside it can win, and null means
		// no lock.
		float bestAngle = missileLockAngle;
		Vector3 heading = turret.forward;
		// Both directions are flattened, so height differences do not affect the angle.
		heading.y = 0;
		GameObject[] cpus = GameObject.FindGameObjectsWithTag("CPU");
		// The owner's own turret is tagged "Me", so it is never a candidate.
		GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
		GameObject[] gos = new GameObject[cpus.Length + players.Length];
		cpus.CopyTo(gos, 0);
		players.CopyTo(gos, cpus.Length);
		foreach (GameObject go in gos)
		{
			Vector3 dir = go.transform.position - transform.position;
			dir.y = 0;
			float angle = Vector3.Angle(heading, dir);
			if (angle < bestAngle)
			{
				bestAngle = angle;
				aimedAt = go.transform;
			}
		}
		return aimedAt;
	}

	public void ProjectileHitSomething(string hitName, string hitTag, bool directHit, bool radiusHit, int count, string whatIGot)
	{
		// Runs on the camera brain, so the camera's return is not tied to this component's
		// coroutines.
		camBrain.StartCoroutine(camBrain.ReturnToTurretPos());
		SoundManager.instSM.PlaySoundFX(whatIGot);

		if (directHit)
		{
			nwFeedbackTxt = "Direct hit: " + hitName;
			AddStat("hits", 1);
		}
		else if (radiusHit)
		{
			nwFeedbackTxt = "Blast radius hit: " + hitName;
			AddStat("radius", 1);
			// Each turret caught in the blast scores the blastRadius bonus once, so two turrets
			// score it twice.
			AddStat("iscore", (int)Game.inst.bonusesInfo["blastRadius"] * count);
		}
		else
		{
			nwFeedbackTxt = "Missed: " + hitName;
		}

		// Only direct hits extend the time and reach the bonus switch below.
		if (!directHit)
		{
			return;
		}

		if (hitTag.IndexOf("-bunker") != -1)
		{
			AddStat("iscore", (int)Game.inst.bonusesInfo[hitTag]);
			Game.inst.IncreaseTimeRemaining("bd");
		}
		else
		{
			Game.inst.IncreaseTimeRemaining("dh");
		}

		// Exact tag matches; a direct hit on another player's turret arrives here as "Player"
		// because that is its tag on this peer.
		switch (hitTag)
		{
			case "Health-bunker":
				AddStat("health", 1);
				armourer.SettingArmour(2);
				ChangeGUIArmourIcons(armourer.armour);
				ChangeSmudgeScreens(armourer.armour);
			break;
			case "MegaHealth-bunker":
				AddStat("mhealth", 1);
				armourer.SettingArmour(1);
				ChangeGUIArmourIcons(armourer.armour);
				ChangeSmudgeScreens(armourer.armour);
			break;
			case "Nuke-bunker":
				AddStat("nuke", 1);
				megaBlastsHeld++;
			break;
			case "Missile-bunker":
				AddStat("missile", 1);
				missilesHeld++;
			break;
			case "Shields-bunker":
				AddStat("shield", 1);
				StartCoroutine(RunShield());
			break;
			case "Radar-bunker":
				AddStat("radar", 1);
			break;
			case "Bomber":
				AddStat("bombers", 1);
				AddStat("bscore", (int)Game.inst.bonusesInfo["Bomber"]);
			break;
			case "dropship":
				AddStat("dropship", 1);
				AddStat("dscore", (int)Game.inst.bonusesInfo["dropship"]);
			break;
			case "CPU":
				AddStat("iscore", (int)Game.inst.bonusesInfo["CPU"]);
			break;
			case "Player":
				AddStat("iscore", (int)Game.inst.bonusesInfo["Player"]);
			break;
		}
	}

	private void AddStat(string key, int amt)
	{
		Game.inst.scoreAndStats[key] = Convert.ToInt32(Game.inst.scoreAndStats[key]) + amt;
	}

	public IEnumerator RunShield()
	{
		// Picking up a shield while one runs just resets shieldTime, and the first countdown keeps
		// going from the new value.
		bool wasOn = Game.inst.shieldState;
		Game.inst.shieldState = true;
		Game.inst.shieldTime = shieldDuration;
		if (wasOn)
		{
			yield break; // the running countdown carries on from the new time
		}
		while (Game.inst.shieldTime > 0)
		{
			yield return new WaitForSeconds(1);
			Game.inst.shieldTime--;
		}
		Game.inst.shieldState = false;
	}

	public IEnumerator CheckMyDamage()
	{
		// armour must be 0 or less, and playerIsDead, set right after, keeps the death from
		// running twice.
		if (armourer.armour > 0 || Game.inst.playerIsDead)
		{
			yield break;
		}
		Game.inst.playerIsDead = true;
		HideShite();
		SoundManager.instSM.PlaySoundFX("bigExplosion");
		Game.inst.IveBeenKilled(myKiller, myWorth, 1, name);
		// The camera keeps the dead turret's position and switches to the overview before the
		// object is destroyed on the network.
		camBrain.StoreDeadTurretPos(camPoint);
		camBrain.StartCoroutine(camBrain.SetOverviewCam());
		SetMyLayerMask("player");
		networkView.RPC("PlayerTurretDestroyed", RPCMode.All);
		Network.Destroy(gameObject);
	}

	[RPC]
	public void PlayerTurretDestroyed()
	{
		Game.inst.playerTurretCount--;
		Game.inst.cpuTargetStateTracker[name] = 0;
	}

	public void ChangeGUIArmourIcons(int a)
	{
		if (armourIcons.Length > 0)
		{
			// Worked example with 4 icons: armour 100 or 75 shows icon 0, 74 shows 1, and 0 shows
			// 3; dividing by 101 keeps the index below the count.
			armourIcon = armourIcons[(100 - Mathf.Clamp(a, 0, 100)) * armourIcons.Length / 101];
		}
	}

	public void PlayDamageStateSoundFx(int a, bool directHit)
	{
		string snd;
		// 25 or less is critical, 26 to 50 is low, and anything higher is a plain hit.
		if (a <= 25)
		{
			snd = "armourCritical";
		}
		else if (a <= 50)
		{
			snd = "armourLow";
		}
		else
		{
			snd = "armourHit";
		}
		if (directHit)
		{
			// after the clang of the shell on the armour
			SoundManager.instSM.StartCoroutine(SoundManager.instSM.PlaySoundFXWithDelay(snd));
		}
		else
		{
			SoundManager.instSM.PlaySoundFX(snd);
		}
	}

	public void ChangeSmudgeScreens(int a)
	{
		GameObject smudge = GameObject.FindWithTag("cameraSmudge");
		// At full armour, or with no smudge textures, the smudge is hidden.
		if (a >= 100 || smudgeScreens.Length == 0)
		{
			smudge.guiTexture.enabled = false;
			return;
		}
		// Worked example with 3 smudges: armour 99 or 66 uses 0, 65 uses 1, and 0 uses 2.
		smudge.guiTexture.texture = smudgeScreens[(99 - Mathf.Clamp(a, 0, 99)) * smudgeScreens.Length / 100];
		smudge.guiTexture.enabled = true;
	}

	public void ShakeMeCamera()
	{
		camBrain.SetHit();
	}

	public void ResetInCameraGfx()
	{
		gunner.TurnOffHUDFollower();
		Game.inst.missileCamFollow = false;
	}

	public void HideShite()
	{
		showHUD = false;
	}

	public void SetShite()
	{
		showHUD = true;
	}

	public void SetMyLayerMask(string mode)
	{
		// Any other mode leaves the culling mask as it is.
		switch (mode)
		{
			case "barrel":
				camBrain.camera.cullingMask = barrelViewMask.value;
			break;
			case "player":
				camBrain.camera.cullingMask = playerViewMask.value;
			break;
		}
	}

	public void OnGUI()
	{
		if (!networkView.isMine || !Game.inst.beginPlay || Game.inst.gameOver)
		{
			return;
		}
		// The feedback line stays on screen even while the rest of the HUD is hidden after a shot.
		GUI.Label(new Rect(Screen.width * 0.5f - 250, 30, 500, 30), nwFeedbackTxt, "labelmed2");
		if (!showHUD)
		{
			return;
		}
		if (armourIcon)
		{
			GUI.DrawTexture(new Rect(10, Screen.height - 110, 32, 32), armourIcon);
		}
		string hud = "Armour: " + armourer.armour + "%\n";
		hud += "Power: " + Mathf.Round(power) + "\n";
		hud += "Barrel: " + Mathf.Round(barrelAngle) + " deg\n";
		hud += "Wind: " + Game.inst.windTxt + "\n";
		hud += "Time left: " + Mathf.Round(Game.inst.timeLeft) + "\n";
		hud += "Megablasts: " + megaBlastsHeld + "  Missiles: " + missilesHeld;
		if (Game.inst.shieldState)
		{
			hud += "  Shield: " + Game.inst.shieldTime + "s";
		}
		GUI.Label(new Rect(50, Screen.height - 110, 300, 100), hud, "labelsml");
	}

	public void Main()
	{
	}
}
