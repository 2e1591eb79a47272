/*
 * Makes this object follow the mouse once it has been clicked. The click records the object's
 * screen depth and its offset from the cursor. From then on, Update places it at the clamped
 * cursor position plus that offset. positionSet is never cleared, so following continues after the
 * button is released.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ObjectFollowCursor : MonoBehaviour
{
	public Vector3 screenSpace;
	public Vector3 offset;
	public bool positionSet = false;

	public void Start()
	{
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		// Computed at Start as well, so offset and screenSpace hold values before the first click.
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
	}

	public void Update()
	{
		if (positionSet)
		{
			var mousePos = GetClampedMousePosition();
			var pos = Camera.main.ScreenToWorldPoint(mousePos) + offset;
			transform.position = pos;
		}
	}

	public void OnMouseDown()
	{
		screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		// Re-grabbing updates the offset so the object does not jump to the new click point.
		positionSet = true;
	}

	public Vector3 GetClampedMousePosition()
	{
		Vector3 returnVector = Input.mousePosition;
		// Clamping to the screen edges keeps the object within view when the cursor leaves the
		// window.
		returnVector.x = Mathf.Clamp(returnVector.x, 0, Screen.width);
		returnVector.y = Mathf.Clamp(returnVector.y, 0, Screen.height);
		returnVector.z = screenSpace.z;
		return returnVector;
	}

	public void Main()
	{
	}
}
