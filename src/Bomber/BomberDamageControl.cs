/*
 * Lets a bomber be shot down. Any hit through either damage method ignores the amount and sends
 * ApplyDamage to all peers. Only the peer that owns the networkView responds: it broadcasts
 * CreateExplosion and destroys the bomber through BomberLogic. CreateExplosion runs on every peer,
 * spawns the effect if smoke is enabled and damages nearby Player, Me and CPU objects with linear
 * falloff, under the name "shockwave".
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BomberDamageControl : MonoBehaviour
{
    public Transform explosion;

    public BomberLogic brains;

    private float explosionRadius;

    private float explosionDamage;

    private string meTag;

    private Collider hit;

    private float hitPoints;

    private PlayerDamageControl enemyArmourer;

    private CPUDamageControl enemyArmourerCPU;

    private UnityScript.Lang.Array myNames;

    // Methods
    public BomberDamageControl()
    {
        // Used both as the OverlapSphere radius and as the distance at which damage falls to zero.
        this.explosionRadius = 120f;
        // Replaced according to difficulty on every CreateExplosion.
        this.explosionDamage = 100f;
        this.myNames = (UnityScript.Lang.Array)(System.Array)new string[]
        {
            string.Empty,
            string.Empty
        };
    }

    public void Start()
    {
        // These names replace the empty strings set in the constructor and are sent to every
        // damage receiver.
        this.myNames[0] = "shockwave";
        this.myNames[1] = "shockwave";
    }

    public void ApplyingDamage(int d, UnityScript.Lang.Array shooterNames, bool directHit)
    {
        // Any damage, even 0, destroys the bomber; the arguments are not used.
        if (this.networkView)
        {
            this.networkView.RPC("ApplyDamage", RPCMode.All, new object[0]);
        }
    }

    public void ApplyingDamageDumb(int d, UnityScript.Lang.Array shooterNames)
    {
        if (this.networkView)
        {
            this.networkView.RPC("ApplyDamage", RPCMode.All, new object[0]);
        }
    }

    [RPC]
    public void ApplyDamage()
    {
        // ApplyDamage reaches every peer, but only the owner continues, so the explosion RPC and
        // the destruction happen once.
        if (this.networkView.isMine)
        {
            if (this.networkView)
            {
                // The explosion is broadcast before the destroy, so position and rotation are read
                // while the object still exists.
                this.networkView.RPC("CreateExplosion", RPCMode.All, new object[]
                {
                    this.transform.position,
                    this.transform.rotation
                });
            }
            if (this.brains)
            {
                this.brains.DestroyThisBomberNow();
            }
        }
    }

    [RPC]
    public void CreateExplosion(Vector3 pos, Quaternion rot)
    {
        if (this.explosion)
        {
            // The setting gates only the visual effect; damage is applied either way.
            if (Game.inst.pbsSmokeAndFire) UnityEngine.Object.Instantiate(this.explosion, pos, rot);
            Collider[] hitColliders = Physics.OverlapSphere(pos, this.explosionRadius);
            Vector3 closestPoint = default(Vector3);
            float distance = default(float);
            // Difficulty 0 to 3 maps to 40, 60, 80 and 100 damage; any other value gives 60.
            int difficulty = Game.inst.pprefsGameDifficulty;
            if (difficulty == 0)
            {
                this.explosionDamage = 40f;
            }
            else if (difficulty == 1)
            {
                this.explosionDamage = 60f;
            }
            else if (difficulty == 2)
            {
                this.explosionDamage = 80f;
            }
            else if (difficulty == 3)
            {
                this.explosionDamage = 100f;
            }
            else
            {
                this.explosionDamage = 60f;
            }
            for (int i = 0; i < hitColliders.Length; i++)
            {
                this.meTag = hitColliders[i].transform.tag;
                if ((this.meTag == "Player" || this.meTag == "CPU" || this.meTag == "Me"))
                {
                    closestPoint = hitColliders[i].ClosestPointOnBounds(pos);
                    distance = Vector3.Distance(closestPoint, pos);
                    // For example, a closest point 60 units away at difficulty 2 gives (1 - 0.5) ×
                    // 80 = 40.
                    this.hitPoints = 1f - Mathf.Clamp01(distance / this.explosionRadius);
                    this.hitPoints *= this.explosionDamage;
                    this.hitPoints = Mathf.Round(this.hitPoints);
                    if ((this.meTag == "Player" || this.meTag == "Me"))
                    {
                        this.enemyArmourer = (PlayerDamageControl)hitColliders[i].gameObject.GetComponent(typeof(PlayerDamageControl));
                        if (this.enemyArmourer)
                        {
                            // Because CreateExplosion is broadcast with RPCMode.All, each peer
                            // applies this damage locally to the objects it finds.
                            this.enemyArmourer.ApplyingDamageDumb((int)Mathf.Round(this.hitPoints), this.myNames);
                        }
                    }
                    else if (this.meTag == "CPU")
                    {
                        this.enemyArmourerCPU = (CPUDamageControl)hitColliders[i].gameObject.GetComponent(typeof(CPUDamageControl));
                        if (this.enemyArmourerCPU)
                        {
                            this.enemyArmourerCPU.ApplyingDamageDumb((int)Mathf.Round(this.hitPoints), this.myNames);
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
