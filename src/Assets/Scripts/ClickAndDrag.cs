/*
 * Lets the player drag this object with the mouse: a click starts a coroutine that moves the
 * object under the cursor each frame until the left button is released.
 */
using UnityEngine;
using System.Collections;
using UnityScript.Lang;

[System.Serializable]
public class ClickAndDrag : MonoBehaviour
{
	public IEnumerator OnMouseDown()
	{
		var screenSpace = Camera.main.WorldToScreenPoint(transform.position);
		// Keeps the gap between the object's centre and the clicked point, so the object does not
		// jump to centre itself on the cursor.
		var offset = transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
		while (Input.GetMouseButton(0))
		{
			// Reuses the object's starting screen depth, so the object moves on a plane facing the
			// camera.
			var cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z);
			var cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
			transform.position = cursorPosition;
			yield return null;
		}
		yield break;
	}

	public void Main()
	{
	}
}
