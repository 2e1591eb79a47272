/*
 * Keeps a networked enemy turret's armour and mirrors damage, repair, sound and smoke events to
 * all peers through RPCs. ApplyingDamage and ApplyingDamageDumb join the shooter names into one
 * string and call ApplyDamage on every peer, so each peer subtracts from its own copy of armour.
 * While armour stays above zero, the turret textures are swapped by armour band. At zero or below,
 * only the owning peer runs the death sequence, and only once. Awake picks the texture set that
 * ChangeDamageTextures indexes, so it must run first.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CPUDamageControl : MonoBehaviour
{
	public int armour;

	public Transform smoke;

	public Transform onFire;

	public Transform firePt;

	public Texture2D[] turretDamage;

	public Texture2D[] turretDamageSnow;

	public Renderer baseTex;

	public Renderer turretTex;

	public Renderer barrelTex;

	private CPUTurretBrain brain;

	private bool nowOnFire;

	private bool gotFirstHit;

	private Texture2D[] useTheseColMaps;

	private bool imDead;

	public CPUDamageControl()
	{
		armour = 100;
		nowOnFire = false;
		gotFirstHit = false;
		imDead = false;
	}

	public void Awake()
	{
		// The brain is looked up only on the owning peer, and the death branch in ApplyDamage that
		// uses it also runs only there.
		if (networkView.isMine)
		{
			brain = (CPUTurretBrain)gameObject.GetComponent(typeof(CPUTurretBrain));
		}
		// IndexOf returns -1 when "Snow" is absent, so any level name that contains "Snow" selects
		// the snow damage textures.
		if (!RuntimeServices.EqualityOperator(RuntimeServices.Invoke(Game.inst.scoreAndStats["level"], "IndexOf", new object[] { "Snow" }), -1))
		{
			useTheseColMaps = turretDamageSnow;
		}
		else
		{
			useTheseColMaps = turretDamage;
		}
	}

	public void ApplyingDamage(int d, UnityScript.Lang.Array shooterNames, bool directHit)
	{
		string names = Game.inst.StringBuilder(shooterNames);
		if (networkView)
		{
			networkView.RPC("ApplyDamage", RPCMode.All, d, names);
		}
	}

	public void ApplyingDamageDumb(int d, UnityScript.Lang.Array shooterNames)
	{
		string names = Game.inst.StringBuilder(shooterNames);
		if (networkView)
		{
			networkView.RPC("ApplyDamage", RPCMode.All, d, names);
		}
	}

	public void SettingArmour(int aa)
	{
		if (networkView)
		{
			networkView.RPC("SetArmour", RPCMode.All, aa);
		}
	}

	public int ReturnDamage()
	{
		return armour;
	}

	[RPC]
	public void ApplyDamage(int d, string shooterNames)
	{
		UnityScript.Lang.Array names = (UnityScript.Lang.Array)shooterNames.ToString().Split(",".ToCharArray());
		armour -= d;
		// Example: armour 100 hit for 30 leaves 70, which broadcasts a texture change into the 50
		// to 90 band.
		if (armour > 0)
		{
			if (networkView)
			{
				networkView.RPC("ChangeDamageTextures", RPCMode.All);
			}
			return;
		}
		if (networkView.isMine && !(armour > 0) && !imDead)
		{
			// Set before anything else in the death branch, so a later hit on the owner cannot run
			// the death sequence a second time.
			imDead = true;
			if (Game.inst.pprefsGameDifficulty == 4 || Game.inst.pprefsGameDifficulty == 0)
			{
				brain.SendDropShip();
			}
			PlaySFX("bigExplosion");
			PlaySFXDelayed("enemyDead");
			StartSmoke(transform.position, transform.rotation);
			Game.inst.cpuTargetStateTracker[transform.root.name] = 0;
			Game.inst.IveBeenKilled(names, brain.myWorth, 0, transform.root.name);
			Network.Destroy(gameObject);
		}
	}

	public void StartSmoke(Vector3 pos, Quaternion rot)
	{
		if (networkView)
		{
			networkView.RPC("CreateSmoke", RPCMode.All, pos, rot);
		}
	}

	[RPC]
	public void SetArmour(int aa)
	{
		// Repairs add to armour and cap at 100, so 80 plus 30 gives 100.
		armour += aa;
		if (armour > 100)
		{
			armour = 100;
		}
	}

	public void PlaySFX(string snd)
	{
		networkView.RPC("NetworkSoundPlayer", RPCMode.All, snd, 1);
	}

	public void PlaySFXDelayed(string snd)
	{
		networkView.RPC("NetworkSoundPlayer", RPCMode.All, snd, 2);
	}

	[RPC]
	public void NetworkSoundPlayer(string snd, int mode)
	{
		// Mode 1 plays the sound at once, and mode 2 starts the sound manager's delayed coroutine;
		// any other mode plays nothing.
		switch (mode)
		{
		case 1:
			SoundManager.instSM.PlaySoundFX(snd);
			break;
		case 2:
			SoundManager.instSM.StartCoroutine_Auto(SoundManager.instSM.PlaySoundFXWithDelay(snd));
			break;
		}
	}

	[RPC]
	public void CreateSmoke(Vector3 pos, Quaternion rot)
	{
		if (Game.inst.pbsSmokeAndFire && smoke)
		{
			UnityEngine.Object.Instantiate(smoke, pos, rot);
		}
	}

	[RPC]
	public void ChangeDamageTextures()
	{
		// Armour from 50 to 90 uses map 1, and armour from 10 to 49 uses map 2 and adds fire; any
		// other armour value leaves the textures unchanged.
		if (!(armour < 50) && !(armour > 90))
		{
			ChangeTurretTextures(useTheseColMaps[1]);
		}
		else if (!(armour < 10) && !(armour > 49))
		{
			if (!nowOnFire && firePt)
			{
				if (Game.inst.pbsSmokeAndFire && onFire)
				{
					UnityEngine.Object.Instantiate(onFire, firePt.position, firePt.rotation);
				}
				// Set even when the fire effect is switched off, so fire is spawned at most once
				// per turret.
				nowOnFire = true;
			}
			ChangeTurretTextures(useTheseColMaps[2]);
		}
	}

	public void ChangeTurretTextures(Texture tex)
	{
		baseTex.material.SetTexture("_MainTex", tex);
		turretTex.material.SetTexture("_MainTex", tex);
		barrelTex.material.SetTexture("_MainTex", tex);
	}

	public void Main()
	{
	}
}
