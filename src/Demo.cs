/*
 * Pages through three screenshots on a GUITexture and offers buttons that load the main menu or
 * open a purchase web page. Each Next press moves scrnCount 0→1→2→0 and swaps in the matching
 * texture, so screens must hold at least three entries. Once the third screen has been reached,
 * the Play button appears and stays shown, because showPlayBtn is never cleared.
 */
using System;
using UnityEngine;

[Serializable]
[ExecuteInEditMode]
public class Demo : MonoBehaviour
{
	public Texture2D[] screens;
	public GUISkin s3Skin;
	public Rect guiButtonNext;
	public Rect guiButtonBuy;
	public Rect guiButtonPlay;
	private bool showPlayBtn;
	private int scrnCount;

	public Demo()
	{
		showPlayBtn = false;
		scrnCount = 0;
	}

	public void Awake()
	{
		// Positions come from the screen size once, in Awake. For example, on an 800x600 screen
		// Next sits at x 350, y 560, and Buy sits at x 475.
		guiButtonNext = new Rect(Screen.width / 2 - 50, Screen.height - 40, 100f, 30f);
		guiButtonBuy = new Rect(Screen.width - 325, Screen.height - 40, 300f, 30f);
		guiButtonPlay = new Rect(25f, Screen.height - 40, 200f, 30f);
	}

	public void OnGUI()
	{
		GUI.skin = s3Skin;
		if (GUI.Button(guiButtonNext, "Next"))
		{
			if (scrnCount == 0)
			{
				GetComponent<GUITexture>().texture = screens[1];
				scrnCount = scrnCount + 1;
			}
			else if (scrnCount == 1)
			{
				GetComponent<GUITexture>().texture = screens[2];
				scrnCount = scrnCount + 1;
			}
			else
			{
				GetComponent<GUITexture>().texture = screens[0];
				scrnCount = 0;
			}
			if (scrnCount > 1 && !showPlayBtn)
			{
				ShowPlayBtn();
			}
		}
		if (showPlayBtn && GUI.Button(guiButtonPlay, "Play The Demo"))
		{
			Application.LoadLevel("01MainMenu");
		}
		if (GUI.Button(guiButtonBuy, "Buy The Full Version"))
		{
			Application.OpenURL("http://games.quamelin.example/tw_mp.aspx");
		}
	}

	public void ShowPlayBtn()
	{
		showPlayBtn = true;
	}

	public void Main()
	{
	}
}
