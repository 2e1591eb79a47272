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
		guiButtonNext = checked(new Rect((float)(Screen.width / 2 - 50), (float)(Screen.height - 40), (float)100, (float)30));
		guiButtonBuy = checked(new Rect((float)(Screen.width - 325), (float)(Screen.height - 40), (float)300, (float)30));
		guiButtonPlay = new Rect((float)25, (float)checked(Screen.height - 40), (float)200, (float)30);
	}

	public void OnGUI()
	{
		GUI.skin = s3Skin;
		if (GUI.Button(guiButtonNext, "Next"))
		{
			if (scrnCount == 0)
			{
				GetComponent<GUITexture>().texture = screens[1];
				scrnCount = checked(scrnCount + 1);
			}
			else if (scrnCount == 1)
			{
				GetComponent<GUITexture>().texture = screens[2];
				scrnCount = checked(scrnCount + 1);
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
