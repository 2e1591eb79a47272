using System;
using UnityEngine;

[Serializable]
public class HelpScreen : MonoBehaviour
{
    public HelpScreen()
    {
        this.whichHelp = 0;
    }

    public void Awake()
    {
        this.helpRect = new Rect((float) 0, (float) 0, (float) Screen.width, (float) Screen.height);
    }

    public void OnGUI()
    {
        GUI.BeginGroup(this.helpRect);
        if (GUI.Button(new Rect((float) 0, this.helpRect.height - 30f, (float) 100, (float) 30), "Back"))
        {
            Application.LoadLevel("01MainMenu");
        }
        if (GUI.Button(new Rect(this.helpRect.width * 0.5f + (float) 110, this.helpRect.height - 30f, (float) 100, (float) 30), "Next") && (this.whichHelp < (this.helpGfx.Length - 1)))
        {
            this.whichHelp++;
            this.helpTex.texture = this.helpGfx[this.whichHelp];
        }
        if (GUI.Button(new Rect((this.helpRect.width * 0.5f) - 10f, this.helpRect.height - 30f, (float) 100, (float) 30), "Previous") && (this.whichHelp > 0))
        {
            this.whichHelp--;
            this.helpTex.texture = this.helpGfx[this.whichHelp];
        }
        GUI.EndGroup();
    }

    public void Main()
    {
    }

    public GUITexture helpTex;
    public Texture2D[] helpGfx;
    public Rect helpRect;
    private int whichHelp;
}
