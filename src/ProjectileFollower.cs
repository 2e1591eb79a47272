using System;
using UnityEngine;

[Serializable]
public class ProjectileFollower : MonoBehaviour
{
	public Texture2D projGrid; // the marker picture, set by PlayerFireControl

	public Transform target; // the shell in flight

	public void DoSetup()
	{
		guiTexture.texture = projGrid;
		FollowTarget();
	}

	public void LateUpdate()
	{
		if (target)
			FollowTarget();
	}

	private void FollowTarget()
	{
		Vector3 vp = Camera.main.WorldToViewportPoint(target.position);
		transform.position = new Vector3(vp.x, vp.y, transform.position.z);
	}
}
