/*
 * Destroys a drop ship on any hit, whatever the damage. Both damage entry points broadcast
 * ApplyDamage, and only the owning peer acts on it: it broadcasts CreateExplosion and asks
 * DropShipLogic to remove the ship. CreateExplosion runs on every peer. It spawns the effect when
 * smoke and fire are enabled and deals falloff damage to nearby Player, Me and CPU targets under
 * the "shockwave" name.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DropshipDamageControl : MonoBehaviour
{
	public Transform explosion;

	public DropShipLogic brains;

	private float explosionRadius;

	private float explosionDamage;

	private string meTag;

	private Collider hit;

	private float hitPoints;

	private PlayerDamageControl enemyArmourer;

	private CPUDamageControl enemyArmourerCPU;

	private UnityScript.Lang.Array myNames;

	public DropshipDamageControl()
	{
		explosionRadius = 120f;
		explosionDamage = 100f;
		myNames = new UnityScript.Lang.Array(new string[] { string.Empty, string.Empty });
	}

	public void Start()
	{
		// Both shooter names are "shockwave", so damage from this blast carries that name instead
		// of a player's.
		myNames[0] = "shockwave";
		myNames[1] = "shockwave";
	}

	public void ApplyingDamage(int d, UnityScript.Lang.Array shooterNames, bool directHit)
	{
		if (networkView)
		{
			networkView.RPC("ApplyDamage", RPCMode.All);
		}
	}

	public void ApplyingDamageDumb(int d, UnityScript.Lang.Array shooterNames)
	{
		if (networkView)
		{
			networkView.RPC("ApplyDamage", RPCMode.All);
		}
	}

	[RPC]
	public void ApplyDamage()
	{
		// Every peer receives the broadcast, but only the owner spawns the explosion and destroys
		// the ship, so both happen once.
		if (!networkView.isMine)
		{
			return;
		}
		if (networkView)
		{
			networkView.RPC("CreateExplosion", RPCMode.All, transform.position, transform.rotation);
		}
		if (brains)
		{
			brains.DestroyThisDropshipNow();
		}
	}

	[RPC]
	public void CreateExplosion(Vector3 pos, Quaternion rot)
	{
		if (!explosion)
		{
			return;
		}
		if (Game.inst.pbsSmokeAndFire) UnityEngine.Object.Instantiate(explosion, pos, rot);
		Collider[] hits = Physics.OverlapSphere(pos, explosionRadius);
		Vector3 closestPoint = default(Vector3);
		float distance = default(float);
		int difficulty = Game.inst.pprefsGameDifficulty;
		// Difficulty 0 to 3 gives 40, 60, 80 or 100 maximum damage, and any other value, including
		// 4, gives 60.
		switch (difficulty)
		{
		case 0:
			explosionDamage = 40f;
			break;
		case 1:
			explosionDamage = 60f;
			break;
		case 2:
			explosionDamage = 80f;
			break;
		case 3:
			explosionDamage = 100f;
			break;
		default:
			explosionDamage = 60f;
			break;
		}
		int i = 0;
		Collider[] targets = hits;
		for (int length = targets.Length; i < length; i++)
		{
			meTag = targets[i].transform.tag;
			if (!(meTag == "Player") && !(meTag == "CPU") && !(meTag == "Me"))
			{
				continue;
			}
			closestPoint = targets[i].ClosestPointOnBounds(pos);
			distance = Vector3.Distance(closestPoint, pos);
			// Damage falls off linearly from the nearest point on the target's bounds. With 80
			// damage, a target 30 units away takes (1 - 30/120) × 80 = 60, and anything 120 units
			// or more away takes 0.
			hitPoints = 1f - Mathf.Clamp01(distance / explosionRadius);
			hitPoints *= explosionDamage;
			hitPoints = Mathf.Round(hitPoints);
			switch (meTag)
			{
			case "Player":
			case "Me":
				enemyArmourer = (PlayerDamageControl)targets[i].gameObject.GetComponent(typeof(PlayerDamageControl));
				if (enemyArmourer)
				{
					enemyArmourer.ApplyingDamageDumb((int)Mathf.Round(hitPoints), myNames);
				}
				break;
			case "CPU":
				enemyArmourerCPU = (CPUDamageControl)targets[i].gameObject.GetComponent(typeof(CPUDamageControl));
				if (enemyArmourerCPU)
				{
					enemyArmourerCPU.ApplyingDamageDumb((int)Mathf.Round(hitPoints), myNames);
				}
				break;
			}
		}
	}

	public void Main()
	{
	}
}
