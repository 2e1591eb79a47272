/*
 * Removes its object timeOut seconds after Awake, optionally releasing its children first, and
 * plays any attached AudioSource on Start when sound effects are enabled.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ExplodeTimer : MonoBehaviour
{
	public float timeOut = 1;
	public bool detachChildren = false;

	public void Awake()
	{
		Invoke("DestroyNow", timeOut);
	}

	public void Start()
	{
        if (audio && Game.inst.pbsCanSFX)
            audio.Play();
    }

	public void DestroyNow()
	{
		if (detachChildren)
		{
			// Detached children stay in the scene after their parent is destroyed.
			transform.DetachChildren();
		}
		DestroyObject(gameObject);
	}

	public void Main()
	{
	}
}
