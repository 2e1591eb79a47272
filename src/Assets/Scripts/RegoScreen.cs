/*
 * Shows a draggable "Registration Screen" window where the player edits an activation code and an
 * email address. Pressing the register button only sets the private registered flag. The next GUI
 * pass then shows a thank-you button that loads the scene named by where. OnGUI redraws the window
 * on each GUI pass with the s3Menu skin.
 */
using System;
using UnityEngine;

[Serializable]
public class RegoScreen : MonoBehaviour
{
    public RegoScreen()
    {
        this.registered = false;
        this.emailAddress = "player@mail.example";
        this.actCode = "0000-0000-0000-0000-0000";
    }

    public void Awake()
    {
        // A 300 by 200 window offset 150 left and 125 up from screen centre; on a 1024x768 screen
        // its top-left corner is (362, 259).
        this.regoWindow = new Rect((float) ((Screen.width / 2) - 150), (float) ((Screen.height / 2) - 125), (float) 300, (float) 200);
    }

    private void DoRegoScreen()
    {
        if (!this.registered)
        {
            GUILayout.Space((float) 2);
            GUILayout.Label("Activation Code:", new GUILayoutOption[0]);
            GUILayout.Space((float) 1);
            // Input is capped at 50 characters.
            this.actCode = GUILayout.TextField(this.actCode, 50, new GUILayoutOption[0]);
            GUILayout.Space((float) 5);
            GUILayout.Label("Email Address:", new GUILayoutOption[0]);
            GUILayout.Space((float) 1);
            this.emailAddress = GUILayout.TextField(this.emailAddress, 50, new GUILayoutOption[0]);
            GUILayout.Space((float) 5);
            if (GUILayout.Button("Register Game...", new GUILayoutOption[0]))
            {
                this.registered = true;
            }
        }
        else if (this.registered)
        {
            GUILayout.Space((float) 5);
            if (GUILayout.Button("Thank you!", new GUILayoutOption[0]))
            {
                Application.LoadLevel(this.where);
            }
        }
    }

    public void Main()
    {
    }

    public void OnGUI()
    {
        GUI.skin = this.s3Menu;
        // Storing the returned rect keeps the player's drag position from one frame to the next.
        this.regoWindow = GUI.Window(0, this.regoWindow, id => this.DoRegoScreen(), "Registration Screen");
    }

    public GUISkin s3Menu;
    public Rect regoWindow;
    public string where;
    private bool registered;
    public string emailAddress;
    public string actCode;
}
