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
		yOffset = (int)100;
	}
	
	public  virtual void Awake()
	{
		dropCount = (int)Game.inst.numCPUsSpawn;
		startPositions = (GameObject[])GameObject.FindGameObjectsWithTag("bomberWP");
	}
	
	public  virtual void PlanNewDropShipRun(Vector3 v)
	{
		dropTo = (Vector3)v;
		flyTo = (Vector3)new Vector3(dropTo.x, dropTo.y + yOffset, dropTo.z);
		StartCoroutine(DropShipRun(flyTo, startPositions[RuntimeServices.NormalizeArrayIndex(startPositions, UnityEngine.Random.Range(0, startPositions.Length))].transform));
	}
	
	public  virtual IEnumerator DropShipRun(Vector3 ft, Transform startPos)
	{
		if ( dropCount > 0 )
		{
			int rando = Random.Range(10, 25);
			yield return new WaitForSeconds((int)rando);
			if ( Game.inst.beginPlay )
			{
				Transform bomber = (Transform)null;
				bomber = (Transform)Network.Instantiate(dropship, startPos.position, startPos.rotation, 0);
				DropShipLogic dropShip = (DropShipLogic)bomber.GetComponent(typeof(DropShipLogic));
				if ( (bool)dropShip )
				{
					dropShip.flyTo = (Vector3)ft;
					dropShip.yOffset = (int)yOffset;
				}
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
