/*
 * Winds down smoke. After burnOutDelay seconds, each child particle emitter eases its emission
 * toward zero. At twice that delay, every coroutine stops and the object is destroyed.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class FadeOutSmoke : MonoBehaviour
{
	public float burnOutDelay = 10;

	public void Start()
	{
		var destroyDelay = burnOutDelay * 2.0f;
		Invoke("BurnOut", burnOutDelay);
		Invoke("WaitingToDestroy", destroyDelay);
	}

	public void BurnOut()
	{
		foreach (ParticleEmitter emitter in GetComponentsInChildren(typeof(ParticleEmitter)))
		{
			StartCoroutine_Auto(FadeOutEmitter(emitter));
		}
	}

	public IEnumerator FadeOutEmitter(ParticleEmitter emitter)
    {
		var available = false;
		while (!available)
        {
            yield return null;
            yield return null;
			// The loop ends only when the emitter has been destroyed. Otherwise WaitingToDestroy
			// stops it.
			if (emitter)
            {
				// Lerp from 0 keeps a Time.deltaTime fraction each pass. With 0.02, emission drops
				// to 2% every two frames.
				emitter.minEmission = Mathf.Lerp(0, emitter.minEmission, Time.deltaTime);
				emitter.maxEmission = Mathf.Lerp(0, emitter.maxEmission, Time.deltaTime);
			}
			else
				available = true;
		}
		yield break;
	}

	public void WaitingToDestroy()
	{
		StopAllCoroutines();
		Destroy(gameObject);
	}

	public void Main()
	{
	}
}
