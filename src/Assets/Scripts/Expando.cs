/*
 * Expands the object flat along x and z and fades its material, like a spreading blast. Main turns
 * on the debris emitter, then waits on Grow. Grow destroys the object once the x scale reaches
 * explosionRadius. FadeOut and Fade only lower alpha, and neither is started here.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class Expando : MonoBehaviour
{
	public Transform debris;
	public float explosionRadius = 8;
	public float expansionSpeed = 0.1f;
	public float fadeRate = 10;
	public float fadeStartSize = 5;

	public void Start()
	{
	}

	public IEnumerator Grow()
	{
		// Both x and z grow by expansionSpeed per second, so at 0.1 each unit of scale takes ten
		// seconds.
		while (transform.localScale.x < explosionRadius)
		{
			float newScaleX = transform.localScale.x + expansionSpeed * Time.deltaTime;
			Vector3 scaleX = transform.localScale;
			scaleX.x = newScaleX;
			transform.localScale = scaleX;
			float newScaleZ = transform.localScale.z + expansionSpeed * Time.deltaTime;
			Vector3 scaleZ = transform.localScale;
			scaleZ.z = newScaleZ;
			transform.localScale = scaleZ;
			// Fading starts only past fadeStartSize. At fadeRate 10, an alpha of 1 reaches zero in
			// about 0.1 seconds.
			if (transform.localScale.x > fadeStartSize)
			{
				float newAlpha = renderer.material.color.a - fadeRate * Time.deltaTime;
				Color fadedColor = renderer.material.color;
				fadedColor.a = newAlpha;
				renderer.material.color = fadedColor;
			}
			yield return null;
		}
		Destroy(gameObject);
		yield break;
	}

	public IEnumerator FadeOut()
	{
		// Stops once alpha is zero or below and leaves the object alive.
		while (renderer.material.color.a > 0)
		{
			float newAlpha = renderer.material.color.a - fadeRate * Time.deltaTime;
			Color fadedColor = renderer.material.color;
			fadedColor.a = newAlpha;
			renderer.material.color = fadedColor;
			yield return null;
		}
		yield break;
	}

	public IEnumerator Fade()
	{
		// Loops while alpha is still zero, so it ends only after alpha goes negative. It then
		// destroys the object.
		while (renderer.material.color.a >= 0)
		{
			float newAlpha = renderer.material.color.a - fadeRate * Time.deltaTime;
			Color fadedColor = renderer.material.color;
			fadedColor.a = newAlpha;
			renderer.material.color = fadedColor;
			yield return null;
		}
		Destroy(gameObject);
		yield break;
	}

	public IEnumerator Main()
	{
		debris.particleEmitter.emit = true;
		// Main resumes only after Grow finishes.
		yield return StartCoroutine("Grow");
		yield break;
	}
}
