// Stand-in for Unity's Standard Assets MouseOrbit: the camera orbits its target, turned by the mouse axes.
using UnityEngine;

public class MouseOrbit : MonoBehaviour
{
	public Transform target;
	public float distance = 10f, xSpeed = 250f, ySpeed = 120f, yMinLimit = -20f, yMaxLimit = 80f;
	float x, y;

	/// <summary>
	/// Unlike Standard Assets, no rigidbody rotation gets frozen.
	/// </summary>
	void Start()
	{
		Vector3 angles = transform.eulerAngles;
		x = angles.y;
		y = angles.x;
	}

	void LateUpdate()
	{
		if (!target) return;
		x += Input.GetAxis("Mouse X") * xSpeed * 0.02f;
		y = Mathf.Clamp(y - Input.GetAxis("Mouse Y") * ySpeed * 0.02f, yMinLimit, yMaxLimit);
		Quaternion rotation = Quaternion.Euler(y, x, 0);
		transform.rotation = rotation;
		transform.position = rotation * new Vector3(0, 0, -distance) + target.position;
	}
}
