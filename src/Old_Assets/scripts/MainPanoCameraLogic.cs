/*
 * Drives the main camera. FixedUpdate either snaps to trackingPosition or, when animated, eases
 * toward it, and it overlays a short damped wobble after SetHit. StartAnimatedCameraMove and
 * StartMainCamFollow retarget the camera and remember the previous target, which ReturnToTurretPos
 * restores before clearing projectileInFlight. SetOverviewCam ends this component by handing the
 * camera to a MouseOrbit on the overview point and destroying itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MainPanoCameraLogic : MonoBehaviour
{
	public  Camera sideCam;
	public  SideCameraLogic sideCamLogic;
	public  Transform trackingPosition;
	public  Transform lastTrackingPosition;
	public  PlayerMainLogic myTurretsBrain;
	public  Transform overviewCam;
	public  Vector3 noTurretPos;
	public  Quaternion noTurretRot;
	public  float timeAtStart;
	public  Transform startPos;
	public  float trackSpeed;
	public  bool following;
	public  float sharpness;
	public  float flytime;
	private  Vector3 localPos;
	private  float pauseDelay;
	private  object act_sharpness;
	public  float startingWobbleDistance;
	public  float distanceDecrease;
	public  float wobbleSpeed;
	public  int numberOfWobbles;
	public  float tiltAmplifier;
	private  bool isHit;
	private  float hitTime;
	private  float tiltHitTime;
	private  float originalPosition;
	private  float originalTilt;
	private  float wobbleDistance;
	private  int wobbleNumber;
	
	public MainPanoCameraLogic()
	{
		following = false;
		sharpness = 10f;
		flytime = 0f;
		pauseDelay = 0.8f;
		startingWobbleDistance = 0.8f;
		distanceDecrease = 0.5f;
		wobbleSpeed = 55f;
		numberOfWobbles = 3;
		tiltAmplifier = 1.8f;
		isHit = false;
		hitTime = 0f;
		tiltHitTime = 0f;
		originalPosition = 0f;
		originalTilt = 0f;
		wobbleDistance = 0f;
		wobbleNumber = 0;
	}
	
	public  virtual void FixedUpdate()
	{
		if ( !Game.inst.animateCamera )
		{
			if ( trackingPosition )
			{
				transform.position = trackingPosition.position;
				transform.rotation = trackingPosition.rotation;
			}
		}
		else
		{
			if ( Game.inst.missileCamFollow )
			{
				if ( trackingPosition )
				{
					// startPos is this transform in both retargeting methods, so each step is
					// trackSpeed*deltaTime times the current offset and the rotation lerps from
					// the camera's own rotation; at a 0.02 s step with trackSpeed 2 the factor is
					// 0.04.
					transform.Translate((trackingPosition.position - startPos.position) * trackSpeed * Time.deltaTime);
					transform.rotation = Quaternion.Lerp(startPos.rotation, trackingPosition.rotation, Time.deltaTime * trackSpeed);
				}
				float camY = transform.position.y * 1f;
				Vector3 camPos = transform.position;
				camPos.y = camY;
				transform.position = camPos;
			}
			else
			{
				if ( trackingPosition )
				{
					transform.Translate((trackingPosition.position - startPos.position) * trackSpeed * Time.deltaTime);
					transform.rotation = Quaternion.Lerp(startPos.rotation, trackingPosition.rotation, Time.deltaTime * trackSpeed);
				}
			}
		}
		if ( isHit )
		{
			// timer drives the vertical bob and restarts each cycle. tilt runs from the hit
			// without resetting and is divided by numberOfWobbles*2, so with the defaults (speed
			// 55, 3 wobbles) the tilt's sine reaches pi after 6*pi/55, about 0.34 s, about when
			// the third bob ends.
			float timer = ((Time.time - hitTime) * wobbleSpeed);
			float tilt = ((Time.time - tiltHitTime) * wobbleSpeed);
			float wobbleY = originalPosition + (Mathf.Sin(timer) * wobbleDistance);
			Vector3 camLocalPos = transform.localPosition;
			camLocalPos.y = wobbleY;
			transform.localPosition = camLocalPos;
			float wobbleTilt = originalTilt + (Mathf.Sin(tilt / (numberOfWobbles * 2)) * tiltAmplifier);
			Vector3 camAngles = transform.eulerAngles;
			camAngles.z = wobbleTilt;
			transform.eulerAngles = camAngles;
			// Each full bob halves the amplitude with distanceDecrease 0.5, going 0.8, 0.4, 0.2.
			// After numberOfWobbles bobs, the saved height and tilt are put back.
			if ( timer > Mathf.PI*2 )
			{
				hitTime = Time.time;
				wobbleDistance *= distanceDecrease;
				wobbleNumber--;
				if ( wobbleNumber == 0 )
				{
					isHit = false;
					Vector3 resetPos = transform.localPosition;
					resetPos.y = originalPosition;
					transform.localPosition = resetPos;
					Vector3 resetAngles = transform.eulerAngles;
					resetAngles.z = originalTilt;
					transform.eulerAngles = resetAngles;
				}
			}
		}
	}
	
	public  virtual void StartAnimatedCameraMove(Transform finishSpot)
	{
		trackSpeed = 2f;
		lastTrackingPosition = trackingPosition;
		// Setting startPos to this transform makes each FixedUpdate step relative to the camera's
		// current pose.
		startPos = transform;
		trackingPosition = finishSpot;
	}
	
	public  virtual IEnumerator StartMainCamFollow(Transform pos)
	{
		// Following cancels any running wobble. The 0.2 s wait delays the switch, and a null pos
		// leaves the old target in place.
		isHit = false;
		myTurretsBrain.camAtBarrel = false;
		trackSpeed = 10f;
		lastTrackingPosition = trackingPosition;
		yield return new WaitForSeconds(0.2f);
		if ( pos )
		{
			localPos = pos.transform.InverseTransformPoint(transform.position);
			trackingPosition = pos;
			startPos = transform;
		}
		yield break;
	}
	
	public  virtual void StartSideCamFollow(Transform pos)
	{
		sideCamLogic.StartAnimatedCameraMove(10f, pos);
	}
	
	public  virtual void StoreDeadTurretPos(Transform pos)
	{
		noTurretPos = pos.position;
		noTurretRot = pos.rotation;
	}
	
	public  virtual IEnumerator ReturnToTurretPos()
	{
		trackSpeed = 2f;
		// The 0.8 s pause to show the hit is skipped for a self-destructed shell, whose flag is
		// then cleared.
		if ( Game.inst.pprefsShowHit && !Game.inst.selfDestructShell )
		{
			yield return new WaitForSeconds(pauseDelay);
		}
		if ( Game.inst.selfDestructShell )
		{
			Game.inst.selfDestructShell = false;
		}
		if ( myTurretsBrain )
		{
			myTurretsBrain.ResetInCameraGfx();
			// lastTrackingPosition holds what the last retarget replaced, so this returns the
			// camera to its target from before the follow.
			trackingPosition = lastTrackingPosition;
			myTurretsBrain.SetShite();
			myTurretsBrain.camAtBarrel = true;
		}
		// projectileInFlight is cleared even when no turret brain is set.
		Game.inst.projectileInFlight = false;
		yield break;
	}
	
	public  virtual void SetHit()
	{
		isHit = true;
		hitTime = Time.time;
		tiltHitTime = Time.time;
		// The current height and roll become the baseline the wobble oscillates around and is
		// reset to.
		originalPosition = transform.localPosition.y;
		originalTilt = transform.eulerAngles.z;
		wobbleNumber = numberOfWobbles;
		wobbleDistance = startingWobbleDistance;
	}
	
	public  virtual void SetSideCamPos(Transform pos)
	{
		sideCam.transform.position = pos.position;
	}
	
	public  virtual IEnumerator SetOverviewCam()
	{
		trackingPosition = overviewCam;
		Game.inst.animateCamera = true;
		camera.enabled = true;
		if ( sideCam )
		{
			Destroy(sideCam.gameObject);
		}
		GameObject smudge = GameObject.FindWithTag("cameraSmudge");
		smudge.guiTexture.enabled = false;
		// After five seconds of easing to the overview point, MouseOrbit takes over and this
		// component removes itself, which stops FixedUpdate.
		yield return new WaitForSeconds(5);
		gameObject.AddComponent(typeof(MouseOrbit));
		MouseOrbit cameraMouseOrbit = (MouseOrbit)gameObject.GetComponent(typeof(MouseOrbit));
		cameraMouseOrbit.target = overviewCam;
		Destroy(this);
		yield break;
	}
	
	public virtual void Main()
	{
	}
}
