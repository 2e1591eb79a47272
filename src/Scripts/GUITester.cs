/*
 * Draws a test immediate-mode GUI with mySkin. A left/right clicker sets clickerText, and a text
 * field edits the same string. Two more buttons are drawn, but their clicks are ignored.
 * ExecuteInEditMode makes it draw in the editor too.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable, ExecuteInEditMode]
public class GUITester : MonoBehaviour
{
    public GUISkin mySkin;

    public string clickerText;

    public Texture2D bgImg;

    // Methods
    public GUITester()
    {
    }

    public void OnGUI()
    {
        GUI.skin = this.mySkin;
        // Rects inside the group are relative to its (20,20) origin and clipped to its 300x64
        // area.
        GUI.BeginGroup(new Rect(20f, 20f, 300f, 64f));
        if (GUI.Button(new Rect(0f, 0f, 32f, 64f), string.Empty, "clickerbtnlft"))
        {
            this.clickerText = "left";
        }
        GUI.Label(new Rect(32f, 0f, 32f, 64f), this.clickerText, "clickertxtarea");
        if (GUI.Button(new Rect(222f, 0f, 32f, 64f), string.Empty, "clickerbtnrgt"))
        {
            this.clickerText = "right";
        }
        GUI.EndGroup();
        // This field is outside the group, so its coordinates are screen-based. Assigning the
        // return value each frame keeps the typed text.
        this.clickerText = GUI.TextField(new Rect(320f, 20f, 300f, 38f), this.clickerText);
        GUI.Button(new Rect(150f, 300f, 200f, 40f), "Play Game", "playbutton");
        GUI.Button(new Rect(300f, 400f, 140f, 32f), "Setup", "lefttab");
    }

    public void Main()
    {
    }
}
