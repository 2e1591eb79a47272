/*
 * Hides the system cursor and moves this object in its place. Start creates a large trigger box
 * that is parented to the main camera. Each frame, Update casts a ray from the mouse and moves the
 * object to the point where that ray hits the box. The Type field chooses which axes follow the
 * cursor, and depth, height and xSpot hold the fixed coordinates.
 */
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[System.Serializable]
public class CursorIcon : MonoBehaviour
{
	public Type type = Type.XandY;
	public float xSpot = 0;
	public float depth = 0;
	public float height = 0;
	private GameObject helperCollider;

	public void Start()
	{
		Screen.showCursor = false;
		helperCollider = new GameObject("HelperCollider");
		// Scale 50 by 50 with zero thickness makes a flat target plane at the given depth that the
		// mouse ray can hit.
		helperCollider.AddComponent(typeof(BoxCollider));
		RuntimeServices.SetProperty(helperCollider.collider, "isTrigger", true);
		helperCollider.transform.localScale = new Vector3(50, 50, 0);
		helperCollider.transform.parent = Camera.main.transform;
		helperCollider.transform.position = new Vector3(0, 0, depth);
		// Removes this object's own collider so it cannot be the nearest hit and block the ray
		// aimed at the helper plane.
		if (RuntimeServices.ToBool(collider))
		{
			Object.Destroy(RuntimeServices.Coerce(collider, typeof(UnityEngine.Object)) as UnityEngine.Object);
		}
	}

	public void Update()
	{
		var theRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		var hit = default(RaycastHit);
		// Physics.Raycast reports only the nearest hit, so any other collider in front of the
		// plane stops the icon from moving that frame.
		if (Physics.Raycast(theRay, out hit) && RuntimeServices.EqualityOperator(hit.collider, helperCollider.collider))
		{
			if (type == Type.X)
			{
				transform.position = new Vector3(hit.point.x, height, depth);
			}
			else
			{
				if (type == Type.Y)
				{
					transform.position = new Vector3(xSpot, hit.point.y, depth);
				}
				else
				{
					transform.position = new Vector3(hit.point.x, hit.point.y, depth);
				}
			}
		}
	}

	public void Main()
	{
	}
}

/// <summary>
/// X locks y to height, Y locks x to xSpot, and XandY follows both axes.
/// </summary>
public enum Type { X, Y, XandY }
