/*
 * Shows a paged help screen inside a full-screen group sized in Awake: Back loads the main menu
 * scene, and Next and Previous step an index through helpGfx and put that texture on helpTex.
 */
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
        this.helpRect = new Rect(0f, 0f, Screen.width, Screen.height);
    }

    public void OnGUI()
    {
        GUI.BeginGroup(this.helpRect);
        if (GUI.Button(new Rect(0f, this.helpRect.height - 30f, 100f, 30f), "Back"))
        {
            Application.LoadLevel("01MainMenu");
        }
        // The button is drawn before the bound check, so it stays on screen at the last page; with
        // four textures the index stops at 3.
        if (GUI.Button(new Rect(this.helpRect.width * 0.5f + 110f, this.helpRect.height - 30f, 100f, 30f), "Next") && (this.whichHelp < (this.helpGfx.Length - 1)))
        {
            this.whichHelp++;
            this.helpTex.texture = this.helpGfx[this.whichHelp];
        }
        if (GUI.Button(new Rect((this.helpRect.width * 0.5f) - 10f, this.helpRect.height - 30f, 100f, 30f), "Previous") && (this.whichHelp > 0))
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
