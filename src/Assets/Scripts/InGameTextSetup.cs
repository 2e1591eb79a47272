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
                    if (Physics.Linecast(this.cam.transform.position, to, out hit, this.mask.value))
                    {
                        int num = 0;
                        if (this.armourer)
                        {
                            num = this.armourer.armour;
                        }
                        else if (this.cpuArmourer)
                        {
                            num = this.cpuArmourer.armour;
                        }
                        if ((hit.transform.root.tag.IndexOf("Player") > -1) || (hit.transform.root.tag.IndexOf("CPU") > -1))
                        {
                            float num2 = Vector3.Distance(this.cam.transform.position, to);
                            if (this.oldDist >= num2)
                            {
                                this.oldDist = num2;
                                this.guiText.enabled = true;
                                if (this.playerTurretTxt)
                                {
                                    this.guiText.text = (this.turretsRealName + "\nArmor: " + Mathf.Clamp(num, 0, 100)) + "%";
                                }
                                else
                                {
                                    this.guiText.text = (((this.target.name + "\nArmor: ") + Mathf.Clamp(num, 0, 100)) + "%");
                                }
                                Vector3 vector2 = this.cam.WorldToViewportPoint(to);
                                Vector3 position = this.transform.position;
                                position.x = vector2.x;
                                this.transform.position = position;
                                Vector3 vector4 = this.transform.position;
                                vector4.y = vector2.y + 0.09f;
                                this.transform.position = vector4;
                            }
                            else
                            {
                                this.oldDist = num2;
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
