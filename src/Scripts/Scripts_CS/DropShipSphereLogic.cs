/*
 * Spins the object about its local up axis at 30 degrees per second, and DestroySphere, run as a
 * coroutine, removes it one second later.
 */
using System;
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class DropShipSphereLogic : MonoBehaviour
{
	public DropShipSphereLogic()
	{
	}

	public void Update()
	{
		transform.Rotate(Vector3.up * Time.deltaTime * 30);
	}

	public IEnumerator DestroySphere()
	{
		yield return new WaitForSeconds(1);
		UnityEngine.Object.Destroy(gameObject);
	}

	public void Main()
	{
	}
}
