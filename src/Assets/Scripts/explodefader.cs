/*
 * Waits half a second after Start, then turns off emission on the ParticleEmitter so no new
 * particles are spawned.
 */
using System;
using UnityEngine;
using System.Collections;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class explodefader : MonoBehaviour
{
	public IEnumerator Start()
	{
		yield return new WaitForSeconds(0.5f);
		RuntimeServices.SetProperty(GetComponent(typeof(ParticleEmitter)), "emit", false);
		yield break;
	}

	public void Main()
	{
	}
}
