/*
 * Detonates a bomb on its first collision. On the server it spawns the blast effect 2 units above
 * the first contact point and plays a sound. It then deals the same distance-falloff damage to
 * Player, Me and CPU colliders within 120 units under the "shockwave" name, and clears the game's
 * drop-ship-sent flag. Whichever peer sees the collision then network-destroys the bomb.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class ExplosionLogic : MonoBehaviour
{
	public Transform explosionBombPrefab;

	public bool amBomber;

	private float explosionRadius;

	private float explosionDamage;

	private string meTag;

	private Collider hit;

	private float hitPoints;

	private PlayerDamageControl enemyArmourer;

	private CPUDamageControl enemyArmourerCPU;

	private BomberCommandLogic bomberCmdBrain;

	private UnityScript.Lang.Array myNames;

	public ExplosionLogic()
	{
		amBomber = false;
		explosionRadius = 120f;
		explosionDamage = 100f;
		myNames = new UnityScript.Lang.Array(new string[] { string.Empty, string.Empty });
	}

	public void Start()
	{
		myNames[0] = "shockwave";
		myNames[1] = "shockwave";
	}

	public void OnCollisionEnter(Collision collision)
	{
		// Without a blast prefab the method returns here, before any damage is dealt and before
		// the bomb is destroyed.
		if (!explosionBombPrefab)
		{
			return;
		}
		if (Network.isServer)
		{
			object contact = null;
			object contactPoint = null;
			// Only the first contact is used. Its point is read through late-bound property
			// access, so contactPoint holds a boxed Vector3 that later lines cast back.
			contact = collision.contacts[0];
			contactPoint = RuntimeServices.GetProperty(contact, "point");
			UnityEngine.Object.Instantiate(explosionBombPrefab, new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(contactPoint, "x")), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(contactPoint, "y"), 2)), RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(contactPoint, "z"))), Quaternion.identity);
			SoundManager.instSM.PlaySoundFX("wellDone");
			Collider[] hits = Physics.OverlapSphere((Vector3)contactPoint, explosionRadius);
			Vector3 closestPoint = default(Vector3);
			float distance = default(float);
			int difficulty = Game.inst.pprefsGameDifficulty;
			// Uses the same table as the drop ship blast: difficulty 0 to 3 maps to 40, 60, 80 or
			// 100, and anything else maps to 60.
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
				closestPoint = targets[i].ClosestPointOnBounds((Vector3)contactPoint);
				distance = Vector3.Distance(closestPoint, (Vector3)contactPoint);
				// Example: with difficulty 3, a target 60 units away takes (1 - 60/120) × 100 =
				// 50.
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
			// Only the server clears this shared flag, and only after every damage call in the
			// loop has been made.
			Game.inst.dropShipSent = false;
		}
		Network.Destroy(gameObject);
	}

	public void Main()
	{
	}
}
