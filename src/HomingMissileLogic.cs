/*
 * Steers a physics-driven missile toward a target and resolves its impact. Start schedules
 * OutOfFuel after 18 seconds and, unless a painted target is already set, schedules SelectTarget
 * after delayToHunt. Until a target is set, FixedUpdate aims at the object tagged ptInSpace and
 * sets closetFound, so that the later SelectTarget call switches to the nearest enemy from
 * FindClosestEnemy. Each physics step turns the thrust toward the aim point at a capped rate and
 * raises flightspeed toward maxflightspeed, or lowers it once OutOfFuel sets falling.
 * OnCollisionEnter damages and reports the hit, spawns an explosion, and flags the missile for
 * network destruction on the next step.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class HomingMissileLogic : MonoBehaviour
{
	public Transform explosionDirectHit;
	public Transform explosionLandSea;
	public int damage;
	public Transform targetToKill;
	public PlayerMainLogic brains;
	public float rotationSpeed;
	public Transform camPos;
	public float flightspeed;
	public float maxflightspeed;
	public ParticleEmitter smoke;
	public float delayToHunt;
	/// <summary>
	/// Only index 0 is read here, to skip targets whose root name matches it. The whole array goes
	/// to the struck object's ApplyingDamage call.
	/// </summary>
	public UnityScript.Lang.Array shooterNames;
	public GameObject ptInSpace;
	public bool painted;
	/// <summary>
	/// This is the aim offset in the target's local space. It stays zero, which means aiming at the
	/// target's origin, unless SetTargetAbsolutePosition sets it.
	/// </summary>
	private Vector3 relativeTargetPoint;
	private Vector3 absoluteTargetPoint;
	private bool destroyMe;
	private bool falling;
	private RaycastHit hit;
	private bool closetFound;
	private bool appliedExplosion;
	private int hitOfWorth;
	private bool directHit;
	private bool gotCollision;

	public HomingMissileLogic()
	{
		damage = 350;
		rotationSpeed = 50f;
		flightspeed = 100;
		maxflightspeed = 25000;
		delayToHunt = 2f;
		shooterNames = new UnityScript.Lang.Array(string.Empty, string.Empty);
		painted = false;
		relativeTargetPoint = Vector3.zero;
		absoluteTargetPoint = Vector3.zero;
		destroyMe = false;
		falling = false;
		closetFound = false;
		appliedExplosion = false;
		hitOfWorth = 0;
		directHit = false;
		gotCollision = false;
	}

	public void Start()
	{
		// Frozen rotation keeps physics from spinning the missile, because FixedUpdate sets its
		// facing from velocity instead.
		rigidbody.freezeRotation = true;
		rigidbody.useGravity = false;
		ptInSpace = GameObject.FindWithTag("ptInSpace");
		Invoke("OutOfFuel", 18);
		if (!painted)
		{
			Invoke("SelectTarget", delayToHunt);
		}
		else if (painted && targetToKill == null)
		{
			Invoke("SelectTarget", delayToHunt);
		}
	}
	public void FixedUpdate()
	{
		if (delayToHunt > 0)
		{
			// This only counts delayToHunt down; Start has already used its value to schedule
			// SelectTarget.
			delayToHunt -= Time.deltaTime;
		}
		if (destroyMe)
		{
			// Set by OnCollisionEnter, so removal over the network happens on the step after the
			// impact.
			Network.Destroy(gameObject);
		}
		else
		{
			if (painted || closetFound)
			{
				if (targetToKill)
				{
					// The local offset is converted back to world space each step, so the aim
					// point follows the moving target.
					absoluteTargetPoint = targetToKill.TransformPoint(relativeTargetPoint);
				}
				else
				{
					// The target is gone; SelectTarget looks for another one and calls OutOfFuel
					// if none is left.
					SelectTarget();
				}
			}
			else
			{
				// While nothing is assigned, the missile aims at the ptInSpace marker and sets
				// closetFound so the scheduled SelectTarget will pick a real enemy.
				targetToKill = ptInSpace.transform;
				closetFound = true;
			}
			Vector3 directionOfTravel = transform.TransformDirection(Vector3.forward);
			Vector3 directionToTarget = (absoluteTargetPoint - transform.position);
			if (falling)
			{
				// This is extra downward force on top of the gravity that OutOfFuel enables.
				rigidbody.AddForce(Vector3.down * (Time.deltaTime * 20000));
			}
			// The turn is capped per step: with rotationSpeed 50 and a 0.02 s step the heading
			// turns at most 1 degree, and the vector's length moves at most 1 away from the unit
			// forward vector.
			directionToTarget = Vector3.RotateTowards(directionOfTravel, directionToTarget, rotationSpeed * Mathf.Deg2Rad * Time.deltaTime, 1f);
			rigidbody.AddForce(directionToTarget * (Time.deltaTime * flightspeed));
			transform.rotation = Quaternion.LookRotation(rigidbody.velocity);
			if (!falling)
			{
				// The Lerp factor is deltaTime, so a 0.02 s step closes 2% of the gap: 100 becomes
				// 100 + 0.02 × 24900 = 598.
				flightspeed = Mathf.Lerp(flightspeed, maxflightspeed, Time.deltaTime);
			}
			else
			{
				// A factor of 10 × deltaTime removes 20% per 0.02 s step, so 598 becomes 478.4.
				flightspeed = Mathf.Lerp(flightspeed, 0, 10 * Time.deltaTime);
			}
		}
	}
	public void OnCollisionEnter(Collision collision)
	{
		// Only the first contact can apply damage and spawn an explosion; later contacts only set
		// destroyMe again.
		if (!gotCollision)
		{
			gotCollision = true;
			// Without an explosionDirectHit prefab, no damage, report or explosion happens at all.
			if (explosionDirectHit)
			{
				object otherScript = null;
				int rngNum = 0;
				string whatIGot = null;
				ContactPoint contact = collision.contacts[0];
				Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
				Vector3 position = contact.point;
				// The root object's tag picks the damage component to look up. Player, CPU and
				// -bunker match anywhere in the tag, while Me, Bomber and dropship must match
				// exactly; any other tag counts as a miss.
				string tag = collision.transform.root.gameObject.tag;
				if (tag.IndexOf("Player") != -1)
				{
					otherScript = collision.transform.root.gameObject.GetComponent(typeof(PlayerDamageControl));
					directHit = true;
					rngNum = rngNum + 1;
					whatIGot = "directHit";
					hitOfWorth = hitOfWorth + 1;
				}
				else if (tag == "Me")
				{
					otherScript = collision.transform.root.gameObject.GetComponent(typeof(PlayerDamageControl));
					directHit = true;
					rngNum = rngNum + 1;
					whatIGot = "directHit";
					hitOfWorth = hitOfWorth + 1;
				}
				else if (tag.IndexOf("CPU") != -1)
				{
					otherScript = collision.transform.root.gameObject.GetComponent(typeof(CPUDamageControl));
					directHit = true;
					rngNum = rngNum + 1;
					whatIGot = "directHit";
					hitOfWorth = hitOfWorth + 1;
				}
				else if (tag == "Bomber")
				{
					otherScript = collision.transform.root.gameObject.GetComponent(typeof(BomberDamageControl));
					directHit = true;
					rngNum = rngNum + 1;
					whatIGot = "wellDone";
					hitOfWorth = hitOfWorth + 1;
				}
				else if (tag == "dropship")
				{
					otherScript = collision.transform.root.gameObject.GetComponent(typeof(DropshipDamageControl));
					directHit = true;
					rngNum = rngNum + 1;
					whatIGot = "wellDone";
					hitOfWorth = hitOfWorth + 1;
				}
				else if (tag.IndexOf("-bunker") != -1)
				{
					otherScript = collision.transform.root.gameObject.GetComponent(typeof(BonusBunkerLogic));
					directHit = true;
					rngNum = rngNum + 1;
					whatIGot = "wellDone";
					hitOfWorth = hitOfWorth + 1;
				}
				else
				{
					directHit = false;
				}
				if (hitOfWorth <= 1)
				{
					if (brains)
					{
						brains.ProjectileHitSomething(collision.transform.name, tag, directHit, false, rngNum, whatIGot);
					}
					// ApplyingDamage is called by name with damage, shooterNames and true, and is
					// skipped when the root object lacks the looked-up component.
					if (directHit && RuntimeServices.ToBool(otherScript))
					{
						UnityRuntimeServices.Invoke(otherScript, "ApplyingDamage", new object[] { damage, shooterNames, true }, typeof(MonoBehaviour));
					}
					if (!appliedExplosion)
					{
						// Bomber and dropship hits count as direct hits but still spawn the
						// land/sea explosion.
						if (directHit && tag != "Bomber" && tag != "dropship")
						{
							UnityEngine.Object.Instantiate(explosionDirectHit, position, rotation);
						}
						else
						{
							UnityEngine.Object.Instantiate(explosionLandSea, position, rotation);
						}
						appliedExplosion = true;
					}
				}
			}
		}
		// This is set on every collision, including ones ignored by the gotCollision check.
		destroyMe = true;
	}
	public void SelectTarget()
	{
		// Nothing happens until closetFound or painted is set. If no enemy remains, the missile
		// runs out of fuel and falls.
		if (closetFound || painted)
		{
			GameObject close_enemy = FindClosestEnemy();
			if (close_enemy != null)
			{
				targetToKill = close_enemy.transform;
			}
			else
			{
				OutOfFuel();
			}
		}
	}
	public GameObject FindClosestEnemy()
	{
		GameObject[] gos;
		GameObject[] gos_bombers = null;
		GameObject[] gos_dropships = null;
		GameObject[] gos_cpu = null;
		GameObject[] gos_player = null;
		GameObject[] gos_bunkers = null;
		gos_cpu = GameObject.FindGameObjectsWithTag("CPU_element");
		gos_bombers = GameObject.FindGameObjectsWithTag("Bomber");
		gos_dropships = GameObject.FindGameObjectsWithTag("dropship");
		gos_player = GameObject.FindGameObjectsWithTag("Player_element");
		gos_bunkers = GameObject.FindGameObjectsWithTag("Radar-bunker");
		// Bombers and dropships take priority: if any exist, CPU, player and radar-bunker objects
		// are not considered.
		if (gos_bombers.Length >= 1 || gos_dropships.Length >= 1)
		{
			gos = (GameObject[]) RuntimeServices.AddArrays(typeof(GameObject), gos_bombers, gos_dropships);
		}
		else
		{
			gos = (GameObject[]) RuntimeServices.AddArrays(typeof(GameObject), (GameObject[]) RuntimeServices.AddArrays(typeof(GameObject), gos_cpu, gos_player), gos_bunkers);
		}
		GameObject closest = null;
		float distance = Mathf.Infinity;
		int i = 0;
		int length = gos.Length;
		for (; i < length; i++)
		{
			GameObject go = gos[i];
			float diff = Vector3.Distance(go.transform.position, transform.position);
			// A candidate replaces the best one only if it is strictly nearer and its root is not
			// named shooterNames[0]. For example, at distances 300 and then 120, the 120 object
			// wins unless its root carries the shooter's name.
			if (diff < distance && !RuntimeServices.EqualityOperator(go.transform.root.name, shooterNames[0]))
			{
				closest = go;
				distance = diff;
			}
		}
		// The result is null when no tagged objects exist or every one was excluded.
		if (closest != null)
		{
			return closest;
		}
		return null;
	}
	public void OutOfFuel()
	{
		// Setting falling both adds downward force and makes flightspeed decay in FixedUpdate;
		// smoke stops and gravity takes over.
		falling = true;
		if (smoke)
		{
			smoke.emit = false;
		}
		rigidbody.useGravity = true;
	}
	public void SetTargetAbsolutePosition(Vector3 position)
	{
		absoluteTargetPoint = position;
		if (targetToKill)
		{
			// The point is stored relative to the target so it moves with the target. Without a
			// target, only the absolute point is kept, and it is used as the aim point until a
			// target is assigned.
			relativeTargetPoint = targetToKill.InverseTransformPoint(absoluteTargetPoint);
		}
	}
	public void Main()
	{
	}
}
