/*
 * A shell's flight, impact and aftermath, for turrets of both kinds. FixedUpdate adds wind and
 * points the shell along its velocity, and it also ends the shell as a miss once it falls below
 * the terrain's bounds. A collision or SelfDestruct then runs Explode once: it sorts the hit into
 * a direct hit on a bunker, turret, bomber or dropship, or else a blast-radius check. If this copy
 * is notClone, Explode queues the damage in pendingDamage, reports to the shooter's brain and only
 * then applies the damage. Last, it spawns an explosion and destroys itself.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class GenericProjectileLogic : MonoBehaviour
{
	public Transform explosionDirectHit;

	public Transform explosionLandSea;

	public Transform camPos;

	public int damage;

	public float blastRadius;

	public float megaBlastRadius;

	public int megaBlast;

	public PlayerMainLogic brains;

	public CPUTurretBrain brainsCPU;

	/// <summary>
	/// Passed unchanged to every ApplyingDamage call; it starts as two empty strings.
	/// </summary>
	public UnityScript.Lang.Array shooterNames;

	/// <summary>
	/// Only when true does the shell apply damage and report to its shooter; otherwise it just
	/// explodes and disappears.
	/// </summary>
	public bool notClone;

	/// <summary>
	/// Makes the landing resolve once, whichever of falling out, colliding or self-destructing
	/// comes first.
	/// </summary>
	private bool exploded;

	/// <summary>
	/// The root name of the last turret counted by ApplyBlastRadius, shown to the shooter as what
	/// the blast hit.
	/// </summary>
	private string blastHitName;

	// the damage is applied after the shooter is told, as HomingMissileLogic does, so a kill announcement has the last word
	private Action pendingDamage;

	public GenericProjectileLogic()
	{
		damage = 25;
		blastRadius = 15f;
		megaBlastRadius = 45f;
		megaBlast = 0;
		shooterNames = new UnityScript.Lang.Array(string.Empty, string.Empty);
		notClone = true;
		exploded = false;
	}

	public void FixedUpdate()
	{
		if (exploded)
		{
			return;
		}
		if (Game.inst.isWind)
		{
			// Added on every physics step, so the wind builds up speed over the flight rather than
			// setting it.
			rigidbody.velocity = rigidbody.velocity + Game.inst.windStrength;
		}
		transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
		// fell out of the terrain's bounds: nothing left to land on, it missed
		if (transform.position.y < -Game.inst.TerrainBoundsY)
		{
			exploded = true;
			if (notClone)
			{
				ReportToShooter("out of bounds", "missed", false, false, 0, null, transform.position);
			}
			Destroy(gameObject);
		}
	}

	public void OnCollisionEnter(Collision collision)
	{
		if (exploded)
		{
			return;
		}
		// Only the first contact counts; the rotation turns the explosion's up axis onto the
		// surface normal.
		ContactPoint contact = collision.contacts[0];
		Explode(contact.point, Quaternion.FromToRotation(Vector3.up, contact.normal), collision.transform);
	}

	public void SelfDestruct()
	{
		if (exploded)
		{
			return;
		}
		// With no transform hit, Explode reports "self destruct" / "missed" and checks the blast
		// radius at the shell's position.
		Explode(transform.position, Quaternion.identity, null);
	}

	// other: the transform it landed on, null when it blew up in the air
	public void Explode(Vector3 position, Quaternion rotation, Transform other)
	{
		exploded = true;
		string hitName = "self destruct";
		string tag = "missed";
		bool directHit = false;
		if (other)
		{
			hitName = other.name;
			tag = other.root.gameObject.tag;
			// Case-sensitive substring tests on the root's tag, plus exact matches for the bomber
			// and dropship.
			directHit = tag.IndexOf("-bunker") != -1 || tag.IndexOf("Player") != -1 || tag.IndexOf("Me") != -1 || tag.IndexOf("CPU") != -1 || tag == "Bomber" || tag == "dropship";
		}
		if (notClone)
		{
			string whatIGot = null;
			int count = 0;
			bool blastRadiusHit = false;
			// A direct hit hurts only what it struck and counts as one; the blast radius is
			// checked only when nothing was struck directly.
			if (directHit)
			{
				whatIGot = ApplyDirectHit(other, tag);
				count = 1;
			}
			else
			{
				count = ApplyBlastRadius(position);
				if (count > 0)
				{
					blastRadiusHit = true;
					hitName = blastHitName;
				}
			}
			ReportToShooter(hitName, tag, directHit, blastRadiusHit, count, whatIGot, position);
			if (pendingDamage != null)
			{
				pendingDamage();
			}
		}
		// Bombers, dropships and misses get the land/sea explosion; other direct hits get the
		// direct-hit one.
		if (directHit && tag != "Bomber" && tag != "dropship")
		{
			if (explosionDirectHit)
			{
				UnityEngine.Object.Instantiate(explosionDirectHit, position, rotation);
			}
		}
		else if (explosionLandSea)
		{
			UnityEngine.Object.Instantiate(explosionLandSea, position, rotation);
		}
		Destroy(gameObject);
	}

	// returns the sound the shooter plays for it, as HomingMissileLogic names them
	public string ApplyDirectHit(Transform other, string tag)
	{
		GameObject root = other.root.gameObject;
		if (tag.IndexOf("-bunker") != -1)
		{
			BonusBunkerLogic bunker = (BonusBunkerLogic)root.GetComponent(typeof(BonusBunkerLogic));
			if (bunker)
			{
				pendingDamage += () => bunker.ApplyingDamage(damage, shooterNames, true);
			}
			else
			{
				// When the root has no BonusBunkerLogic, the struck part itself may carry
				// DestroyBunker, as the radar dish does.
				DestroyBunker bunkerPart = (DestroyBunker)other.gameObject.GetComponent(typeof(DestroyBunker));
				if (bunkerPart)
				{
					pendingDamage += () => bunkerPart.ApplyingDamage(damage, shooterNames, true);
				}
			}
			return "wellDone";
		}
		if (tag.IndexOf("Player") != -1 || tag.IndexOf("Me") != -1)
		{
			PlayerDamageControl player = (PlayerDamageControl)root.GetComponent(typeof(PlayerDamageControl));
			if (player)
			{
				pendingDamage += () => player.ApplyingDamage(damage, shooterNames, true);
			}
			return "directHit";
		}
		if (tag.IndexOf("CPU") != -1)
		{
			CPUDamageControl cpu = (CPUDamageControl)root.GetComponent(typeof(CPUDamageControl));
			if (cpu)
			{
				pendingDamage += () => cpu.ApplyingDamage(damage, shooterNames, true);
			}
			return "directHit";
		}
		if (tag == "Bomber")
		{
			BomberDamageControl bomber = (BomberDamageControl)root.GetComponent(typeof(BomberDamageControl));
			if (bomber)
			{
				pendingDamage += () => bomber.ApplyingDamage(damage, shooterNames, true);
			}
			return "wellDone";
		}
		// Given the directHit tags, only a "dropship" root reaches this point.
		DropshipDamageControl dropship = (DropshipDamageControl)root.GetComponent(typeof(DropshipDamageControl));
		if (dropship)
		{
			pendingDamage += () => dropship.ApplyingDamage(damage, shooterNames, true);
		}
		return "wellDone";
	}

	// the turrets within the blast take damage falling off with distance, as ExplosionLogic computes it; returns how many
	public int ApplyBlastRadius(Vector3 point)
	{
		float radius = blastRadius;
		if (megaBlast != 0)
		{
			radius = megaBlastRadius;
		}
		int count = 0;
		// Only colliders tagged Player, CPU or Me are damaged; the tag is read from the collider's
		// own object, not its root.
		Collider[] hits = Physics.OverlapSphere(point, radius);
		for (int i = 0; i < hits.Length; i++)
		{
			string meTag = hits[i].transform.tag;
			if (!(meTag == "Player") && !(meTag == "CPU") && !(meTag == "Me"))
			{
				continue;
			}
			Vector3 closestPoint = hits[i].ClosestPointOnBounds(point);
			float distance = Vector3.Distance(closestPoint, point);
			// Worked example: damage 25, radius 15, nearest bound point 6 away gives (1 - 0.4) *
			// 25 = 15; at 15 or more away it rounds to 0 but still counts.
			float hitPoints = 1f - Mathf.Clamp01(distance / radius);
			hitPoints *= damage;
			hitPoints = Mathf.Round(hitPoints);
			if (meTag == "CPU")
			{
				CPUDamageControl cpu = (CPUDamageControl)hits[i].gameObject.GetComponent(typeof(CPUDamageControl));
				if (cpu)
				{
					// hitPoints and cpu are declared inside the loop, so each queued lambda keeps
					// its own turret and amount.
					pendingDamage += () => cpu.ApplyingDamage((int)hitPoints, shooterNames, false);
				}
			}
			else
			{
				PlayerDamageControl player = (PlayerDamageControl)hits[i].gameObject.GetComponent(typeof(PlayerDamageControl));
				if (player)
				{
					pendingDamage += () => player.ApplyingDamage((int)hitPoints, shooterNames, false);
				}
			}
			blastHitName = hits[i].transform.root.name;
			count++;
		}
		return count;
	}

	/// <summary>
	/// The CPU brain gets the hit's outcome and point; the player brain also gets the name, count
	/// and sound, and either may be set.
	/// </summary>
	public void ReportToShooter(string hitName, string tag, bool directHit, bool blastRadiusHit, int count, string whatIGot, Vector3 point)
	{
		if (brainsCPU)
		{
			brainsCPU.ProjectileHitSomething(directHit, point, tag, blastRadiusHit);
		}
		if (brains)
		{
			brains.ProjectileHitSomething(hitName, tag, directHit, blastRadiusHit, count, whatIGot);
		}
	}
}
