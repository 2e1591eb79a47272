/*
 * Spins the object about the world up axis each frame at rotSpeed degrees per second, with
 * rotDirection's sign setting the direction.
 */
using System;
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;

[Serializable]
public class AsteroidRotate : MonoBehaviour
{
	public float rotDirection;
	public float rotSpeed;

	public AsteroidRotate()
	{
		rotDirection = 1f;
		rotSpeed = 0.5f;
	}

	public void Update()
	{
		transform.Rotate(Vector3.up * Time.deltaTime * rotSpeed * rotDirection, Space.World);
	}

	public void Main()
	{
	}
}
