/*
 * Replaces this object on any collision or trigger contact by spawning the optional prefab at its
 * pose, then destroying itself.
 */
using UnityEngine;

[System.Serializable]
public class DestructableObjects : MonoBehaviour
{
	public Transform burntPalm;
	
	public void OnCollisionEnter()
	{
		// With no prefab assigned, nothing spawns, but the object is still destroyed.
		if(burntPalm)
		Instantiate(burntPalm,transform.position,transform.rotation);
		Destroy(this.gameObject);
	}
	
	public void OnTriggerEnter()
	{
		if(burntPalm)
		Instantiate(burntPalm,transform.position,transform.rotation);
		Destroy(this.gameObject);
	}

	public void Main() {
	}
}
