using UnityEngine;

[System.Serializable]
public class NullFollowCamera : MonoBehaviour
{
	public Transform camTransform; // set by TellNullsToFollow on the scene's camera

	public void Awake()
	{
		DontDestroyOnLoad(this); // the music plays on through LoadLevel
	}

	public void LateUpdate()
	{
		if (camTransform)
			transform.position = camTransform.position;
	}
}
