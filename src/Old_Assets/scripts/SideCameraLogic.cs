/*
 * Eases a side camera toward a target transform. StartAnimatedCameraMove turns the camera on, sets
 * the speed and target, and sets startFollow, which gates movement in FixedUpdate.
 */
using UnityEngine;

[System.Serializable]
public class SideCameraLogic : MonoBehaviour
{
	
	public  Transform trackingPosition;
	public  Transform lastTrackingPosition;
	public  Transform startPos;
	public  float trackSpeed;
	public  bool startFollow;
	
	public SideCameraLogic()
	{
		startFollow = false;
	}
	
	public  virtual void FixedUpdate()
	{
		if ( trackingPosition && startFollow )
		{
			// startPos is this transform, so each fixed step moves by trackSpeed*deltaTime times
			// the current offset.
			transform.Translate((trackingPosition.position - startPos.position) * trackSpeed * Time.deltaTime);
			transform.rotation = Quaternion.Lerp(startPos.rotation, trackingPosition.rotation, Time.deltaTime * trackSpeed);
		}
	}
	
	public  virtual void StartAnimatedCameraMove(float trackSpd, Transform p1)
	{
		camera.enabled = true;
		trackSpeed = trackSpd;
		lastTrackingPosition = transform;
		startPos = transform;
		trackingPosition = p1;
		startFollow = true;
	}
	
	public virtual void Main()
	{
	}
}
