/*
 * Shows a two-step registration window. The first window edits an activation code and an email
 * address, and its button switches changeWindow so the next OnGUI call draws the second window.
 * That window's button loads the scene named by levelName.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class UserRegistration : MonoBehaviour
{
	public Texture2D icon;
	public GUISkin skin;
	public string levelName = string.Empty;
	private Rect windowOne;
	private bool changeWindow = false;
	public string emailAddress = "user@mail.example";
	public string actCode = "0000-0000-0000-0000-0000";

	public void Start()
	{
		// Fixes a 300 by 200 rectangle near the centre; a 1024 by 768 screen gives x = 362 and y =
		// 259.
		windowOne = new Rect((Screen.width / 2) - 150, (Screen.height / 2) - 125, 300, 200);
	}

	public void OnGUI()
	{
		GUI.skin = skin;
		if (!changeWindow)
		{
			// Both branches use window id 0 and store the returned rectangle, so the second window
			// replaces the first in the same place.
			windowOne = GUI.Window(0, windowOne, windowId => DoRegoScreen1(), "Please Enter Registration Details:");

        }
        else
        {
			windowOne = GUI.Window(0, windowOne, windowId => DoRegoScreen2(), "Thank You, This Is Registered!");
		}
	}

	void DoRegoScreen1()
	{
		GUILayout.Space(2);
		GUILayout.Label("Activation Code:");
		GUILayout.Space(1);
		// Input is capped at 50 characters; the entered text is not checked before the screens
		// switch.
		actCode = GUILayout.TextField(actCode, 50);
		GUILayout.Space(5);
		GUILayout.Label("Email Address:");
		GUILayout.Space(1);
		emailAddress = GUILayout.TextField(emailAddress, 50);
		GUILayout.Space(5);
		if (GUILayout.Button("Register Game..."))
		{
			changeWindow = true;
		}
	}

	void DoRegoScreen2()
	{
		if (GUILayout.Button("Start Game"))
		{
			Application.LoadLevel(levelName);
		}
	}

	public void Main()
	{
	}
}
