/*
 * Draws a horizontally centred icon toolbar and, below it, a box labelled for the selected tab.
 * The selection lives in selectedToolbar and is written back from GUI.Toolbar on every OnGUI call.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class Toolbar : MonoBehaviour
{
	public GUISkin skin;
	private int selectedToolbar = 0;
	public string[] toolbarStrings = new string[] {
		"One",
		"Two"
	};
	public Texture2D[] icons;
	public Rect tbPos = new Rect(32, 32, Screen.width - 100, 30);
	public Rect boxPos = new Rect(32, 32, Screen.width - 100, 30);

	public void Start()
	{
		// Centres both rectangles. For example, an 800-pixel screen gives width 700 and x = 400 -
		// 350 = 50.
		tbPos.x = Screen.width / 2 - tbPos.width / 2;
		boxPos.x = Screen.width / 2 - boxPos.width / 2;
	}

	public void OnGUI()
	{
		GUI.skin = skin;
        // The number of buttons equals the length of icons; the returned index becomes the
        // selection for the next call.
        selectedToolbar = GUI.Toolbar(tbPos, selectedToolbar, icons);
		if (GUI.changed)
		{
			print("The toolbar was clicked");
		}
		int selected = selectedToolbar;
		// Only indices 0 to 4 draw a box; a larger index draws none.
		if (selected == 0)
		{
			GUI.Box(boxPos, "Tab One");
		}
		else
		{
			if (selected == 1)
			{
				GUI.Box(boxPos, "Tab Two");
			}
			else
			{
				if (selected == 2)
				{
					GUI.Box(boxPos, "Tab Three");
				}
				else
				{
					if (selected == 3)
					{
						GUI.Box(boxPos, "Tab Four");
					}
					else
					{
						if (selected == 4)
						{
							GUI.Box(boxPos, "Tab Five");
						}
					}
				}
			}
		}
	}

	public void Main()
	{
	}
}
