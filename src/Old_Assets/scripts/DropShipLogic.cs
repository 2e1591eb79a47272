/*
 * Flies one spawned dropship through a whole drop. Start eases it to flyTo, GetDropTo searches
 * below that spot for flat terrain, and Drop lowers the ship and its child "Sphere" there.
 * SpawnNewTurret then places a random CPU prefab, and the ship climbs back, shrinks and destroys
 * itself over the network. Game.inst.dropShipSent is set true once the load lands and cleared when
 * the ship is destroyed. dropFrom is recorded when the hover point is reached and anchors both the
 * ground search and the climb back.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DropShipLogic : MonoBehaviour
{
	public  Vector3 dropTo;
	public  Vector3 dropFrom;
	public  int yOffset;
	public  Transform cpuPrefab1;
	public  Transform cpuPrefab2;
	public  Transform cpuPrefab3;
	public  Transform cpuPrefab4;
	public  float dropshipGroundOffset;
	public  Vector3 flyTo;
	public  DropShipSphereLogic energySphereBrain;
	public  Transform sp;
	
	public DropShipLogic()
	{
		dropshipGroundOffset = 1.5f;
	}
	
	public  virtual void Awake()
	{
	}
	
	public  virtual IEnumerator Start()
	{
		if ( audio && Game.inst.pbsCanSFX ) audio.Play();
		while( Vector3.Distance(flyTo, transform.position) > 0.07f )
		{
			// Each frame covers deltaTime of the remaining gap, so the approach slows as it nears
			// and the loop ends within 0.07 units.
			transform.position = Vector3.Lerp(transform.position, flyTo, Time.deltaTime * 1);
			yield return null;
		}
		dropFrom = transform.position;
		// Waiting on GetDropTo ensures dropTo is set before Drop starts moving toward it.
		yield return StartCoroutine(GetDropTo());
		StartCoroutine(Drop());
		yield break;
	}
	
	public  virtual IEnumerator Drop()
	{
		float descendSpeed = 0.001f;
		sp = transform.Find("Sphere");
		// Integer Range gives a pause of 2 to 5 whole seconds.
		yield return new WaitForSeconds(Random.Range(2, 6));
		// The hull stops dropshipGroundOffset (1.5) short of the ground point; only the sphere
		// goes all the way down.
		while( Vector3.Distance(dropTo, transform.position) > dropshipGroundOffset )
		{
			transform.position = Vector3.Lerp(transform.position, dropTo, Time.deltaTime * 1);
			yield return null;
		}
		while( Vector3.Distance(dropTo, sp.position) > 0.07f )
		{
			sp.position = Vector3.Lerp(sp.position, dropTo, Time.deltaTime * 1);
			yield return null;
		}
		Game.inst.dropShipSent = true;
		SpawnNewTurret();
		while( Vector3.Distance(dropFrom, transform.position) > 1 )
		{
			// descendSpeed starts at 0.001 and grows by 0.0012 each frame, so the climb starts
			// almost still and speeds up; after 100 frames the factor is 0.121 times deltaTime.
			transform.position = Vector3.Lerp(transform.position, dropFrom, Time.deltaTime * descendSpeed);
			descendSpeed += 0.0012f;
			yield return null;
		}
		// Ten frames of taking 0.05 off each axis shrink a unit-scale ship to 0.5 before it is
		// destroyed.
		for ( int i = 0; i < 10; i++ )
		{
			float scaleX = transform.localScale.x - 0.05f;
			Vector3 scale = transform.localScale;
			scale.x = scaleX;
			transform.localScale = scale;
			float scaleY = transform.localScale.y - 0.05f;
			scale = transform.localScale;
			scale.y = scaleY;
			transform.localScale = scale;
			float scaleZ = transform.localScale.z - 0.05f;
			scale = transform.localScale;
			scale.z = scaleZ;
			transform.localScale = scale;
			yield return null;
		}
		Game.inst.dropShipSent = false;
		Network.Destroy(gameObject);
		yield break;
	}
	
	public  virtual IEnumerator GetDropTo()
	{
		int xo = 0;
		int zo = 0;
		int b = 0;
		RaycastHit hit = default(RaycastHit);
		int xx = 0;
		int yy = 0;
		int dir = 0;
		int tryNum = 1;
		bool foundOne = false;
		Vector3 localUp = transform.TransformDirection(Vector3.up);
		int hitAngle = 90;
		Vector3 way = default(Vector3);
		// The level name sets how far from the hover point the first ray lands: no offset on
		// Monoliths or Ring levels, -5 to 4 on Lava, and -12 to 11 elsewhere.
		if ( Game.inst.levels[Game.inst.pprefsWhichLevel].IndexOf("Monoliths") != -1 )
		{
			xo = 0;
			zo = 0;
		}
		else
		{
			if ( Game.inst.levels[Game.inst.pprefsWhichLevel].IndexOf("Ring") != -1 )
			{
				xo = 0;
				zo = 0;
			}
			else
			{
				if ( Game.inst.levels[Game.inst.pprefsWhichLevel].IndexOf("Lava") != -1 )
				{
					xo = Random.Range(-5, 5);
					zo = Random.Range(-5, 5);
				}
				else
				{
					xo = Random.Range(-12, 12);
					zo = Random.Range(-12, 12);
				}
			}
		}
		way = new Vector3(dropFrom.x + xo, dropFrom.y, dropFrom.z + zo);
		while( !foundOne )
		{
			yield return null;
			hitAngle = 90;	// a miss moves the ray on, as a steep spot does
			if ( Physics.Raycast(way, Vector3.down, out hit) )
			{
				hitAngle = (int)Vector3.Angle(hit.normal, localUp);
			}
			// A spot counts only if its normal is under 33 degrees from the ship's up and the hit
			// object's tag contains "terrain"; a miss leaves hitAngle at 90, so hit.transform is
			// not read.
			if ( hitAngle < 33 && hit.transform.tag.IndexOf("terrain") != -1 )
			{
				foundOne = true;
			}
			else
			{
				tryNum++;
				// Otherwise the ray takes a random 2-unit step: xx below 6 (5 of its 9 values)
				// steps negative, and dir picks the x or z axis. The walk is measured from
				// dropFrom itself, not from the first random offset, and each try waits one frame.
				dir = Random.Range(1, 10);
				xx = Random.Range(1, 10);
				if ( xx < 6 )
				{
					if ( dir < 6 )
					{
						b -= 2;
					}
					else
					{
						yy -= 2;
					}
				}
				else
				{
					if ( dir < 6 )
					{
						b += 2;
					}
					else
					{
						yy += 2;
					}
				}
				way = new Vector3(dropFrom.x + b, dropFrom.y, dropFrom.z + yy);
			}
		}
		dropTo = hit.point;
		// If the accepted hit point is exactly the world origin, the ship drops straight down by
		// yOffset instead.
		if ( dropTo == Vector3.zero )
		{
			Vector3 tmp = dropFrom;
			tmp.y = tmp.y - yOffset;
			dropTo = tmp;
		}
		yield break;
	}
	
	public  virtual void SpawnNewTurret()
	{
		// Range(1, 5) yields 1 to 4, one value per prefab; the default case only covers other
		// values.
		int rand = Random.Range(1, 5);
		Transform CPUPrefab = null;
		Transform NewCPU = null;
		switch ( rand )
		{
			case 1:
			{
				CPUPrefab = cpuPrefab1;
				break;
			}
			case 2:
			{
				CPUPrefab = cpuPrefab2;
				break;
			}
			case 3:
			{
				CPUPrefab = cpuPrefab3;
				break;
			}
			case 4:
			{
				CPUPrefab = cpuPrefab4;
				break;
			}
			default:
			{
				CPUPrefab = cpuPrefab2;
				break;
			}
		}
		NewCPU = Network.Instantiate(CPUPrefab, dropTo, transform.rotation, 0) as Transform;
		NewCPU.name = "DSCPU";
		// The carried sphere is removed once the CPU takes its place.
		Network.Destroy(sp.gameObject);
	}
	
	public  virtual void DestroyThisDropshipNow()
	{
		Game.inst.dropShipSent = false;
		Network.Destroy(gameObject);
	}
	
	public virtual void Main()
	{
	}
}
