/*
 * Keeps a name-and-armour label over a turret. Awake hides it and removes it from the local
 * player's own turret. Start picks the camera, the turret root and a text colour from the level
 * name in the shared stats. LateUpdate, once play has begun and turret info is shown, checks line
 * of sight from the camera and moves the label to the turret's screen position.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class InGameTextSetup : MonoBehaviour
{
    public InGameTextSetup()
    {
        this.playerTurretTxt = false;
        this.mask = -1;
        this.oldDist = 100000f;
    }

    public void Awake()
    {
        this.guiText.enabled = false;
        if (this.playerTurretTxt && this.transform.root.networkView.isMine)
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    public void Start()
    {
        this.target = this.transform.root;
        this.cam = GameObject.FindWithTag("MainCamera").camera;
        this.guiText.text = "";
        Color color = this.guiText.material.color;
        string str = (string) RuntimeServices.Coerce(Game.inst.scoreAndStats["level"], typeof(string));
        // Level names containing Snow, Alpine, Island or Canyon get black text; any other level
        // keeps the material's current colour.
        if ((((str.IndexOf("Snow") == -1) && (str.IndexOf("Alpine") == -1)) && (str.IndexOf("Island") == -1)) && (str.IndexOf("Canyon") == -1))
        {
            this.guiText.material.color = color;
        }
        else
        {
            this.guiText.material.color = Color.black;
        }
        Color faded = this.guiText.material.color;
        faded.a = 0.7f;
        this.guiText.material.color = faded;
    }

    public void LateUpdate()
    {
        if (Game.inst.beginPlay)
        {
            if (Game.inst.displayTurretInfo && Game.inst.animateCamera)
            {
                if (this.cam && this.target)
                {
                    RaycastHit hit = new RaycastHit();
                    Vector3 to = new Vector3(this.target.position.x, this.target.position.y + 1f, this.target.position.z);
                    // The line runs to a point one unit above the turret's root; when it hits
                    // nothing the label keeps whatever state it had last frame.
                    if (Physics.Linecast(this.cam.transform.position, to, out hit, this.mask.value))
                    {
                        int armour = 0;
                        // The player damage component is read first; with neither set the label
                        // shows 0 armour.
                        if (this.armourer)
                        {
                            armour = this.armourer.armour;
                        }
                        else if (this.cpuArmourer)
                        {
                            armour = this.cpuArmourer.armour;
                        }
                        if ((hit.transform.root.tag.IndexOf("Player") > -1) || (hit.transform.root.tag.IndexOf("CPU") > -1))
                        {
                            float distance = Vector3.Distance(this.cam.transform.position, to);
                            // The label shows only while the camera is not moving away: starting
                            // from 100000, a distance of 50 shows it, 50 again shows it, and 51
                            // hides it for that frame; both branches store the new distance for
                            // the next comparison.
                            if (this.oldDist >= distance)
                            {
                                this.oldDist = distance;
                                this.guiText.enabled = true;
                                if (this.playerTurretTxt)
                                {
                                    this.guiText.text = (this.turretsRealName + "\nArmor: " + Mathf.Clamp(armour, 0, 100)) + "%";
                                }
                                else
                                {
                                    this.guiText.text = (((this.target.name + "\nArmor: ") + Mathf.Clamp(armour, 0, 100)) + "%");
                                }
                                // GUIText positions are in viewport units from 0 to 1, so the
                                // turret's viewport x is copied and y is raised by 0.09, almost a
                                // tenth of the screen height.
                                Vector3 viewportPoint = this.cam.WorldToViewportPoint(to);
                                Vector3 position = this.transform.position;
                                position.x = viewportPoint.x;
                                this.transform.position = position;
                                Vector3 raisedPosition = this.transform.position;
                                raisedPosition.y = viewportPoint.y + 0.09f;
                                this.transform.position = raisedPosition;
                            }
                            else
                            {
                                this.oldDist = distance;
                                this.guiText.enabled = false;
                            }
                        }
                        else
                        {
                            this.guiText.enabled = false;
                        }
                    }
                }
                else
                {
                    this.guiText.enabled = false;
                }
            }
            else
            {
                // Resetting to 100000 makes the first frame after the info is turned back on
                // always pass the distance check.
                this.oldDist = 100000f;
                this.guiText.enabled = false;
            }
        }
    }

    public void Main()
    {
    }

    public bool playerTurretTxt;
    public Camera cam;
    public Transform target;
    public CPUDamageControl cpuArmourer;
    public PlayerDamageControl armourer;
    public string turretsRealName;
    public LayerMask mask;
    private float oldDist;
}
