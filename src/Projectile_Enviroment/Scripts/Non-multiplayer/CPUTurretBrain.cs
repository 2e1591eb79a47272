/*
 * Drives a computer-controlled artillery turret that picks a target, turns to face it, sets a
 * barrel elevation, fires shells and corrects muzzle velocity, elevation and heading from where
 * each shell lands. Awake randomises the heading and reads the difficulty setting, and Start
 * registers the turret's name in the shared tracker and waits for play before calling
 * DecisionList(3). KillSelectedTarget is the firing loop: it aims, fires, then waits until
 * ProjectileHitSomething clears myProjecileInFlight, lets MarchProjectile correct the aim unless
 * the last shot was a direct hit, and fires again. It keeps going while the tracker entry for
 * targetName equals 1, then returns to DecisionList(3). ProjectileHitSomething writes directHit,
 * hitPnt, rollbackMV and gotBlastRadiusHit, and MarchProjectile reads them on the next correction.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class CPUTurretBrain : MonoBehaviour
{
	public int myWorth = 3000;
	public Transform deathMarker;
	public Transform turret;
	public float muzzleVelocity = 50; 
	public Transform barrel;
	public Transform shootfrom;
	public Transform targetingPt;
	private int playerHitMe=0;
	private bool playerHitMeLast = false;
	public Transform lookOut;
	/// <summary>
	/// Velocity cap checked by MarchProjectile; CalculateMuzzleVelocity draws up to 85% of it.
	/// </summary>
	private float maxMuzzleVelocity = 130;
	/// <summary>
	/// Last velocity that stayed under the cap, restored when a correction overshoots it.
	/// </summary>
	private float lastMV;
	public CPUDamageControl armourer;
	public float movementSpeed=0.1f;
	public GameObject[] healthsToTarget;
	public LayerMask mask=-1;
	public bool positionSet=false;
	private float rotTime=2.0f;
	public float maxPitchAngle;
	public CPUFireControl gunner;
	public bool myProjecileInFlight = false;
	/// <summary>
	/// Multiplier on every pitch and velocity correction; values above 1 make each correction
	/// overshoot.
	/// </summary>
	private float dumbnessPercentage=1;
	public float setupDelay=3.0f;
	private bool directHit=false;
	private int directHitCount=0;
	private bool healthTargeted=false;
	private Vector3 hitPnt;
	private bool locateTarget=false; 
	private GameObject targetGO;
	private GameObject lastTargetGO;
	/// <summary>
	/// Search radius from targetingPt used by FindClosetTarget.
	/// </summary>
	private float smallestDist = 45.0f;
	private float smlDist;
	private float lastDistToImpact=0;
	private float distToImpact=0;
	private float distBetweenHitAndTarget=0;
	private float prevDistBetweenHitAndTarget=10000;
	private int hDir=0;
	private float kLineOfSightCapsuleRadius = 0.25f;
	private float vDelta;
	
	
	private bool isLobbing=false;
	private int lobbingCount=0;
	private float lastHitPtHeight=0;
	private int overCount=0;
	private int underCount=0;
	private float lastAngleUsed;
	private bool rollbackMV=false;
	private bool wasMtnInWay=false;
	private int overAllShotCount=0;
	private bool gotBlastRadiusHit=false;
	/// <summary>
	/// 0 until the first wind nudge; afterwards 1 means the last nudge turned the turret toward +y
	/// and 2 toward -y.
	/// </summary>
	private int windHeadingCorrection=0;
	private int prevWindHCorrection=0;
	private int hitCount=0;
	
	private string myShellsName;
	
	
	private float waitTime=1.0f;
	
	private string targetName;
	
	public void Awake()
	{
		int d;
		
		// Integer Random.Range excludes 360, so the start heading is 0 to 359 degrees.
		d = Random.Range(0,360);
 	    turret.eulerAngles = new Vector3(turret.eulerAngles.x,d,turret.eulerAngles.z);
 	    armourer.armour=100;
		
		d=Game.inst.pprefsGameDifficulty;
		
		
		// Difficulty 1 and 2 slow the turret with longer waits and a larger correction multiplier
		// (1.8, or random 1.1 to 1.4); 0, 3 and 4 keep the field values.
		switch(d)
		{
			case 0:
				dumbnessPercentage = 1.0f;
			break;
			case 1:
				dumbnessPercentage = 1.8f;
				waitTime = 2.0f; 
				setupDelay = 6.0f;
			break;
			case 2:
				dumbnessPercentage = Random.Range(1.1f,1.4f);
				waitTime = 1.5f; 
				setupDelay = 4.0f;
			break;
			case 3:
				dumbnessPercentage = 1.0f;
			break;
			case 4:
				dumbnessPercentage = 1.0f;
			break;
		}
	    
	}

	// Use this for initialization
	IEnumerator Start () 
	{
		// Only the owning instance registers its name (value 1) in the tracker and counts itself.
		if (networkView.isMine == true)
		{
			SyncName();
			myShellsName = name+"shell";
			if(Game.inst.cpuTargetStateTracker.ContainsKey(name)==false)
			{
				Game.inst.cpuTargetStateTracker.Add(name,1);
			}
			Game.inst.cpuTurretCount++;
		}
		while(Game.inst.beginPlay==false)
		{yield return new WaitForSeconds(1.0f);}
		
		// Difficulty 0 starts firing as soon as play begins; other levels wait setupDelay first.
		if(Game.inst.pprefsGameDifficulty!=0)
		{
		 	yield return new WaitForSeconds(setupDelay);
		}
 		DecisionList(3);
		
		
	}
	
	
	public void SyncName()
	{
		// OthersBuffered makes the RPC reach clients that join later too, so every copy carries
		// the owner's name.
		networkView.RPC("DisplayThisName", RPCMode.OthersBuffered, new object[]{this.name});
	}
	
	[RPC]
	public void DisplayThisName(string myName)
	{
		this.name=myName;
	}
	
	public void DecisionList(int problem)
	{
		// Case 1 does nothing. Cases 2 to 5 reset the direct-hit flag, the over/under counters and
		// muzzle velocity to 50 before starting a new firing loop. They differ only in how
		// targetGO is chosen: closest Health object, existing target, previous target, or a fresh
		// pick.
		switch(problem)
		{
			case 1:
				return;
			case 2:
				// Player's target's health, needs destroying. 
				lastTargetGO = targetGO;
				directHit=false;
				muzzleVelocity =50.0f;
				underCount = 0;
				overCount = 0;
				healthsToTarget = GameObject.FindGameObjectsWithTag("Health");
			    FindClosetTarget((UnityScript.Lang.Array)(System.Array)healthsToTarget);
			    StartCoroutine(KillSelectedTarget());
			break;
			case 3:
				// grab target
				directHit=false;
				muzzleVelocity =50.0f;
				underCount = 0;
				overCount = 0;
				if(!targetGO)
				{
				 	SelectATarget();
				}
				StartCoroutine(KillSelectedTarget());
			break;
			case 4:
				// Player's target's health, needs destroying, but that this 
				// pariticular turret was not sent to destroy it.
				healthTargeted=false;
				directHit=false;
				muzzleVelocity =50.0f;
				underCount = 0;
				overCount = 0;
				if(lastTargetGO)
				{
				 	targetGO = lastTargetGO;
				}else{
					SelectATarget();
				}
				StartCoroutine(KillSelectedTarget());
			break;
			case 5:
				// targethealth destroyed, selected a random target, prepare to go hunting.
				directHit=false;
				muzzleVelocity =50.0f;
				underCount = 0;
				overCount = 0;
				SelectATarget();
			    StartCoroutine(KillSelectedTarget());
			break;
		}
		
		
	}
	
	public IEnumerator KillSelectedTarget()
	{
		// With no target the loop clears the miss distances, waits setupDelay and retries through
		// DecisionList(3).
		if(targetGO)
		{
		 	yield return StartCoroutine(SmoothRotationHeading(turret.transform,targetGO.transform)); 
		}else{
			this.prevDistBetweenHitAndTarget=0.0f;
			this.distBetweenHitAndTarget=0.0f;
			yield return new WaitForSeconds(setupDelay);
			DecisionList(3);
			yield break;
		}
		
		// A blocked line of sight switches to mode 2, a steep lob derived from the terrain height.
		// The check uses the elevation lookOut kept from the last pitch coroutine.
		if(CheckForMountainsInTheWay()==true)
		{
			SetStartPitch(2);
		}else{
			SetStartPitch(1);
		}
		// FireShell runs in the same frame as these calls, before the pitch coroutine has finished
		// moving the barrel.
		CalculateMuzzleVelocity();
		
		FireShell();
		
		// Tracker values are boxed, so object.Equals compares the value 1 rather than references.
		while(object.Equals(Game.inst.cpuTargetStateTracker[targetName],1))
		{
			yield return null;
			if(myProjecileInFlight==true)
			{continue;} // wait
			// After a direct hit no correction is made, and the next shell repeats the same
			// velocity and elevation.
			if(!directHit)
			{
				yield return new WaitForSeconds(waitTime);
				MarchProjectile();
			}
			yield return new WaitForSeconds(waitTime);
			
			FireShell();
		}
		this.prevDistBetweenHitAndTarget=0.0f;
		this.distBetweenHitAndTarget=0.0f;
		yield return new WaitForSeconds(setupDelay);
		DecisionList(3);
	}

	public void SendDropShip()
	{
		if(Game.inst.beginPlay)
		{
			DropShipCommandLogic d = (DropShipCommandLogic)FindObjectOfType(typeof(DropShipCommandLogic));
			if(d)
			{
				d.PlanNewDropShipRun(transform.position);
			}
		}
	}
	
	public void SelectATarget()
	{
		bool foundAttacker = false;
		GameObject[] g1=null;
		GameObject[] g2=new GameObject[1];
		GameObject[] g3=null;
		Collider[] hitColliders;
		UnityScript.Lang.Array goes = new UnityScript.Lang.Array();
		float x = transform.position.x;
		float y = transform.position.y+1;
		Vector3 v = new Vector3(x,y,transform.position.z);
		
		// 1st - attack Players who are close first.
		hitColliders = Physics.OverlapSphere(v,100);
		// Each collider of a matching root adds that root again, so objects with more colliders
		// get a larger chance in the random pick. A tag containing "Me" counts unless it also
		// contains "Mega".
		for(int i=0; i<hitColliders.Length;i++)
		{
			if(hitColliders[i].transform.root.name!=this.name)
			{
				if(hitColliders[i].transform.root.gameObject.tag.IndexOf("Player")>-1)
				{
					goes.Add(hitColliders[i].transform.root.gameObject);
				}
				if(hitColliders[i].transform.root.gameObject.tag.IndexOf("Me")>-1
				   &&hitColliders[i].transform.root.gameObject.tag.IndexOf("Mega")==-1)
				{
					goes.Add(hitColliders[i].transform.root.gameObject);
				}
				if(hitColliders[i].transform.root.gameObject.tag.IndexOf("CPU")>-1)
				{
					goes.Add(hitColliders[i].transform.root.gameObject);
				}
			}
		}
		if(goes.length>0)
		{
		 	foundAttacker=true;
 		}
		
	 
		// With nobody within 100 units, every object tagged exactly Player, Me or CPU (other than
		// this turret) becomes a candidate.
		if(!foundAttacker)
		{
			// 2nd - attack players anywhere.
			g1 = GameObject.FindGameObjectsWithTag("Player");
			for(int j=0;j<g1.Length;j++)
			{
				goes.Add(g1[j]);
			}
			
			g2 = GameObject.FindGameObjectsWithTag("Me");
			for(int j=0;j<g2.Length;j++)
			{
				goes.Add(g2[j]);
			}
				
			g3 = GameObject.FindGameObjectsWithTag("CPU");
			for(int j=0;j<g3.Length;j++)
			{
				if(g3[j].name!=transform.name)
				goes.Add(g3[j]);
			}
		}
		
		if(goes.length>0)
		{
		 	// If there are no candidates at all, targetGO keeps its old value and the game-level
		 	// last-turret coroutine starts instead.
		 	targetGO = (GameObject)goes[UnityEngine.Random.Range(0,goes.length)];
			targetName = targetGO.name;
		}else{
			// no ones around, no need for getting points or prize monies.
			// we can defer from any more attack commands.
			Game.inst.StartCoroutine(Game.inst.CPULastTurretStanding());
		}
	}
	
	
	public void FireShell()
	{
		// The flag is set before shooting, and KillSelectedTarget waits on it until
		// ProjectileHitSomething clears it.
		myProjecileInFlight=true;
		gunner.ShootNow(muzzleVelocity,1);
		overAllShotCount+=1;
	}
	
	public void FireMissile()
	{
		gunner.ShootNow(muzzleVelocity,2);
	}
	
	
	public void ProjectileHitSomething(bool dh, Vector3 v, string which, bool br)
	{
		myProjecileInFlight=false;
		gotBlastRadiusHit=br;
		// directHitCount grows on every report that arrives while directHit was false. Once a
		// direct hit is recorded, the next report resets overAllShotCount.
		if(!directHit)
		{
			directHit=dh;
		 	directHitCount+=1;
		}else if(directHit)
		{
			directHit=dh;
			overAllShotCount=0;
		}
		
		hitCount+=1;
		
		hitPnt = v;
		
		
		switch(which){
		case  "Health-bunker":
			// The bonus looked up by the hit name sets the turret's armour.
			int d = (int)Game.inst.bonusesInfo[which];
			armourer.SettingArmour(d);
		break;
		case "missed":
			// A miss makes the next MarchProjectile cut velocity by 5 and raise the barrel 8
			// degrees instead of the normal correction.
			rollbackMV=true;
		break;
		}
	}

	
	public bool CheckForMountainsInTheWay()
	{
		float dst = ReturnDistanceToTarget();
		// The capsule runs along lookOut's own forward axis for the full target distance. With no
		// target the distance is 0, so only the start point is tested.
		Vector3 to = lookOut.TransformPoint(Vector3.forward*dst);
        if (Physics.CheckCapsule(
			lookOut.position,to,
			kLineOfSightCapsuleRadius, mask))
        {
			wasMtnInWay=true;
            return true;
        }
        
		wasMtnInWay=false;
		return false;
	}
	
	public void SetStartPitch(int mode)
	{
		float pitch=0.0f;
		float dstToTarget = ReturnDistanceToTarget();
		
		bool targetIsBeyondMap=false;
		string lvl;
		float mapBound;
		
		// A target at least TerrainBoundsX away counts as beyond the map and gets extra elevation.
		if(Game.inst.TerrainBoundsX<=dstToTarget)
		{
			targetIsBeyondMap=true;
		}
		
		// Half the distance is the horizontal run to the top of the arc. Example: lookOut height
		// 10 and target 80 away give atan(10/40), about 14 degrees, in mode 1.
		dstToTarget /= 2.0f;
		
		switch(mode)
		{
			case 1:
				if(dstToTarget<=15)
				{
				 	pitch = 45 * Mathf.Deg2Rad;
				}else{	
					pitch = Mathf.Atan(lookOut.position.y/dstToTarget);
					
				}			
			break;
			case 2:
				lvl = Game.inst.levels[Game.inst.pprefsWhichLevel];
				mapBound = Game.inst.TerrainBoundsY;
				// Levels named Moon or Rings use half the terrain height for the lob angle.
				if(lvl.IndexOf("Moon")!=-1||lvl.IndexOf("Rings")!=-1)
				{
					mapBound*=0.5f;
				}
				pitch = Mathf.Atan(mapBound/dstToTarget);
			break;
			
		}
		pitch*=Mathf.Rad2Deg;
		
		
		if(targetGO)
		{
			if(transform.position.y>targetGO.transform.position.y || targetIsBeyondMap)
			{
				// Shooting downhill or off the map adds 15 degrees before the maxPitchAngle cap.
				pitch+=15;
			}
		}
		
		if(pitch>maxPitchAngle)
		{
			pitch = maxPitchAngle;
		}
		
		
		StartCoroutine(SmoothRotationPitch("set",pitch));
	}
	
	
	public float ReturnDistanceToTarget()
	{
		if(targetGO)
		{
			float dst = Vector3.Distance(targetGO.transform.position, transform.position);
			return	dst;
		}else{
			return 0.0f;
		}
	}
	
	public IEnumerator SmoothRotationHeading(Transform from, Transform to)
	{
		float t=1.5f;
		Vector3 dir = Vector3.zero;
		if(to)
		{
			dir = to.position;
		}
		Vector3 relativePos = dir - from.position;
		relativePos.y=0.0f;
		Quaternion rotation = Quaternion.LookRotation(relativePos,Vector3.up);
		// The quaternion y components are compared after rounding to two decimals, and q and -q
		// are the same rotation, so either sign ends the turn.
		float curY = Mathf.Round(from.rotation.y*100)/100;
		float goalY = Mathf.Round(rotation.y*100)/100;
		while(curY!=goalY && curY!=goalY*-1)
		{
			// Slerp by deltaTime*1.5 covers a share of the remaining angle each frame, so the turn
			// eases out; the final assignment snaps it exactly.
			from.rotation = Quaternion.Slerp(from.rotation,rotation,Time.deltaTime*t);
			curY = Mathf.Round(from.rotation.y*100)/100;
			yield return null;
		}
		
		from.rotation = rotation;
	}
	
	public IEnumerator SmoothRotationPitch(string mode, float aa)
	{
		// Barrel x angle is stored as 360 minus the elevation, so "set" 30 gives 330. "add"
		// subtracts from x, raising the barrel; "sub" lowers it.
		int pitchAngle=0;
		
		switch(mode)
		{
			case "set":
				pitchAngle = (int)(360-aa);
			break;
			case "random":
				// "random" picks an elevation between a quarter of the maximum and half of it plus
				// 10, then lowers it by aa.
				pitchAngle = (int)Random.Range(maxPitchAngle/4,maxPitchAngle/2+10);
				pitchAngle = 360-pitchAngle;
				pitchAngle = (int)(pitchAngle+aa);
			break;
			case "add":
				pitchAngle = (int)(barrel.localEulerAngles.x);
				pitchAngle = (int)(pitchAngle-aa);
			break;
			case "sub":
				pitchAngle = (int)(barrel.localEulerAngles.x);
				pitchAngle = (int)(pitchAngle+aa);
			break;
		}
		float t = rotTime;
		float t2 = rotTime;
		
		while(t2>0)
		{
			t2-=Time.deltaTime;
			// The target stays clamped to the elevation band 0 to maxPitchAngle. LerpAngle's
			// fraction rises from near 0 to 1 over rotTime seconds.
			pitchAngle = (int)Mathf.Clamp(pitchAngle,360-maxPitchAngle,360);
			float pitch = Mathf.LerpAngle(barrel.localEulerAngles.x,
												pitchAngle, 
												1 - t2/t);
			Vector3 b;
			b = barrel.localEulerAngles;
			b.x=pitch;
			barrel.localEulerAngles=b;
			yield return null;
		}
		int np = pitchAngle;
		// lookOut copies the final elevation, so the next line-of-sight check looks along the
		// barrel's arc start.
		Vector3 lo = lookOut.localEulerAngles;
		lo.x=np;
		lookOut.localEulerAngles=lo;
	}
	
	public void FindClosetTarget(UnityScript.Lang.Array goes)
	{
		smlDist = smallestDist;
		float dist=0.0f;
		foreach(GameObject go in goes)
		{
			dist = Vector3.Distance(go.transform.position,targetingPt.position);
			// Until something lies within 45 units, each farther entry replaces targetGO with a
			// random element. An empty array leaves targetGO unchanged.
			if(dist < smlDist)
			{
				targetGO = go;
				smlDist = dist;
			}else if(smlDist == smallestDist){	// none near yet: a random one
				targetGO = (GameObject)goes[UnityEngine.Random.Range(0,goes.length)];
			}
		}
	}
	
	
	public void MarchProjectile()
	{
		if(targetGO)
		{
			if(!directHit)
			{
				// Range error is judged only by distance from the turret, comparing the impact
				// distance with the target distance.
				float actualDist = Vector3.Distance(targetGO.transform.position, transform.position);
				lastDistToImpact = distToImpact;
				distToImpact = Vector3.Distance(hitPnt,transform.position);
				if(!rollbackMV)
				{
					// After more than five misses on one side, or when the counts are equal (as on
					// the first correction), the barrel rises 3 degrees times the multiplier. A
					// blast-radius hit skips the rise, but the counters still reset.
					if(overCount>5||underCount>5)
					{
						if(!gotBlastRadiusHit)
						StartCoroutine(SmoothRotationPitch("add",3*dumbnessPercentage));
						overCount=0;
						underCount=0;
					}else if (overCount==underCount)
					{
						if(!gotBlastRadiusHit)
						StartCoroutine(SmoothRotationPitch("add",3*dumbnessPercentage));
						overCount=0;
						underCount=0;
					}
					if(distToImpact>actualDist)
					{
						overCount+=1;
						// Example: velocity 60, target 80 away, impact 100 away gives vDelta 0.8,
						// so velocity drops by 60*0.2/2 = 6 to 54 at multiplier 1.
						vDelta = actualDist/distToImpact;
						muzzleVelocity -= (muzzleVelocity*(1-vDelta))*dumbnessPercentage/2;
					}else if(distToImpact<actualDist)
					{
						underCount+=1;
						vDelta = distToImpact/actualDist;
						muzzleVelocity += (muzzleVelocity*(1-vDelta))*dumbnessPercentage/2;
					}else if (Mathf.Approximately(distToImpact, actualDist))
					{
						StartCoroutine(SmoothRotationPitch("add",2.5f*dumbnessPercentage));
					}
				}else{
					muzzleVelocity -=5;
					StartCoroutine(SmoothRotationPitch("add",8));
					overCount=0;
					underCount=0;
					rollbackMV=false;
				}
				
				// Wind correction starts only after more than three reported hits. It nudges the
				// heading 2 degrees first, then 3 degrees per shot: it keeps direction while the
				// rounded miss distance shrinks or stays at 1 or more, and reverses when it grows.
				if(Game.inst.isWind&&hitCount>3)
				{
					prevWindHCorrection = windHeadingCorrection;
					distBetweenHitAndTarget = Vector3.Distance(targetGO.transform.position,hitPnt);
					int curDiff = (int)Mathf.Round(distBetweenHitAndTarget);
					int prvDiff = (int)Mathf.Round(prevDistBetweenHitAndTarget);
					if(windHeadingCorrection==0)
					{
						turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y+2.0f, turret.localEulerAngles.z);
						windHeadingCorrection=1;	
					}
					if(curDiff==prvDiff)
					{
						if(curDiff>=1)
						{
							if(windHeadingCorrection==1)
							{
								turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y+3.0f, turret.localEulerAngles.z);	
								windHeadingCorrection=1;
							}else if(windHeadingCorrection==2)
							{
								turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y-3.0f, turret.localEulerAngles.z);	
								windHeadingCorrection=2;
							}
						}
					}else if(curDiff>prvDiff)
					{	
						if(windHeadingCorrection==1)
						{
							turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y - 3.0f, turret.localEulerAngles.z);	
							windHeadingCorrection=2;
						}else if(windHeadingCorrection==2)
						{
							turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y+3.0f, turret.localEulerAngles.z);
							windHeadingCorrection=1;
						}
						
					}else if(curDiff<prvDiff)
					{	
						if(windHeadingCorrection==1)
						{
							turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y+3.0f, turret.localEulerAngles.z);	
							windHeadingCorrection=1;
						}else if(windHeadingCorrection==2)
						{
							turret.localEulerAngles = new Vector3(turret.localEulerAngles.x, turret.localEulerAngles.y-3.0f, turret.localEulerAngles.z);
							windHeadingCorrection=2;
						}	
					}
					prevDistBetweenHitAndTarget=distBetweenHitAndTarget;
				} // if wind
				
				// A velocity past the cap is replaced by the last good one, and elevation rises 5
				// degrees instead.
				if(muzzleVelocity>maxMuzzleVelocity)
				{
					muzzleVelocity=lastMV;
					StartCoroutine(SmoothRotationPitch("add",5));
					underCount=0;
					overCount=0;
				}else{
					lastMV=muzzleVelocity;
				}
			} // if a direct hit didnt occur.
		}else{
			overCount=0;
			underCount=0;
			lastDistToImpact=0;
			distToImpact=0;
		}
	}
	
	public void CalculateMuzzleVelocity()
	{
		// Called right after DecisionList set 50, so the draw ranges from 17.5 to 110.5 before
		// rounding.
		muzzleVelocity = Mathf.Round(Random.Range(muzzleVelocity*0.35f,maxMuzzleVelocity*0.85f));
		if(Game.inst.pprefsGameDifficulty>2)
		{
		 	// Above difficulty 2 velocity scales by wind: x 0.02 and z 0.01 give a factor of 1.15.
		 	float temp = 1.0f+(Game.inst.windStrength.x+Game.inst.windStrength.z)*5;
			muzzleVelocity*=temp;
		}
		lastMV = muzzleVelocity;
	}
	
	public int ReturnDamage()
	{
		return this.armourer.armour;
	}
	
	
	public void Main() {
	}
}
