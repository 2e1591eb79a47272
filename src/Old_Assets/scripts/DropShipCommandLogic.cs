/*
 * Schedules dropship arrivals. PlanNewDropShipRun picks a target point and a random start waypoint
 * tagged bomberWP. The DropShipRun coroutine then waits, spawns a networked dropship at that
 * waypoint and hands it the hover point. Awake reads the number of runs left from
 * Game.inst.numCPUsSpawn.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class DropShipCommandLogic : MonoBehaviour
{
	public  Transform dropship;
	public  int yOffset;
	public  GameObject[] startPositions;
	public  Vector3 flyTo;
	public  Vector3 dropTo;
	private  int dropCount;
	
	public DropShipCommandLogic()
	{
		yOffset = 100;
	}
	
	public  virtual void Awake()
	{
		dropCount = Game.inst.numCPUsSpawn;
		startPositions = GameObject.FindGameObjectsWithTag("bomberWP");
	}
	
	public  virtual void PlanNewDropShipRun(Vector3 v)
	{
		dropTo = v;
		// The hover point sits yOffset above the target, so with yOffset 100 a target at y 3 gives
		// a hover height of 103.
		flyTo = new Vector3(dropTo.x, dropTo.y + yOffset, dropTo.z);
		StartCoroutine(DropShipRun(flyTo, startPositions[RuntimeServices.NormalizeArrayIndex(startPositions, UnityEngine.Random.Range(0, startPositions.Length))].transform));
	}
	
	public  virtual IEnumerator DropShipRun(Vector3 ft, Transform startPos)
	{
		if ( dropCount > 0 )
		{
			// Integer Range excludes its max, so the delay is 10 to 24 whole seconds.
			int rando = Random.Range(10, 25);
			yield return new WaitForSeconds(rando);
			if ( Game.inst.beginPlay )
			{
				Transform bomber = null;
				bomber = (Transform)Network.Instantiate(dropship, startPos.position, startPos.rotation, 0);
				DropShipLogic dropShip = (DropShipLogic)bomber.GetComponent(typeof(DropShipLogic));
				if ( dropShip )
				{
					dropShip.flyTo = ft;
					dropShip.yOffset = yOffset;
				}
				// Only a run that actually spawned uses up the count; if beginPlay is still false
				// the run ends without decrementing.
				dropCount--;
			}
		}
		yield break;
	}
	
	public  virtual Quaternion RandomRotation()
	{
		Quaternion rotation = default(Quaternion);
		return rotation;
	}
	
	public virtual void Main()
	{
	}
}
