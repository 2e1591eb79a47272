/*
 * Turns this object about its vertical axis toward the point under the mouse, easing the rotation
 * a little more each frame.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class GUITurretAimAtTarget : MonoBehaviour
{
	public Vector3 offSet = new Vector3(0, 0, 10);

	public void Update()
	{
		var mousePos = GetClampedMousePosition();
		// The clamped position's z is set to offSet.z, so the point is projected at that distance
		// from the camera before the offset is also added.
		var hitPoint = Camera.main.ScreenToWorldPoint(mousePos) + offSet;
		var targetDir = hitPoint - transform.position;
		// Zeroing y leaves only a horizontal direction, so the turret yaws and never tilts.
		targetDir.y = 0;
		var targetRotation = Quaternion.LookRotation(targetDir, Vector3.up);
		// With a factor of Time.deltaTime times 2, at 60 frames per second each frame covers about
		// 3 percent of the remaining angle.
		transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, Time.deltaTime * 2.0f);
	}

	public Vector3 GetClampedMousePosition()
	{
		Vector3 returnVector = Input.mousePosition;
		returnVector.x = Mathf.Clamp(returnVector.x, 0, Screen.width);
		returnVector.y = Mathf.Clamp(returnVector.y, 0, Screen.height);
		returnVector.z = offSet.z;
		return returnVector;
	}

	public void Main()
	{
	}
}
