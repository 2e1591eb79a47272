/*
 * Bomb that arms itself one second after Main schedules AttachCollider, which adds a
 * SphereCollider and plays its audio when sound effects are allowed. On its first collision it
 * spawns the explosion prefab just above the contact point. When a bomber is linked, it then
 * damages tagged objects inside a sphere, with damage falling off linearly with distance. The bomb
 * destroys itself on any collision, whether or not it exploded.
 */
using Boo.Lang.Runtime;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BombLogic : MonoBehaviour
{
    public Transform explosionBombPrefab;

    private float explosionRadius;

    private float explosionDamage;

    private string meTag;

    private Collider hit;

    private float hitPoints;

    public BomberLogic bomberBrain;

    private UnityScript.Lang.Array bombNames;

    // Methods
    public BombLogic()
    {
        // Used both as the OverlapSphere radius and as the distance at which damage falls to zero.
        this.explosionRadius = 120f;
        // Only a default; when a bomber is linked, each collision replaces it according to
        // difficulty.
        this.explosionDamage = 60f;
        // Passed to every damage receiver as the shooter names.
        this.bombNames = (UnityScript.Lang.Array)(System.Array)new string[]
        {
            "bomb",
            "bomb"
        };
    }

    public void OnCollisionEnter(Collision collision)
    {
        // Without a prefab there is no explosion and no damage, but the bomb is still destroyed
        // below.
        if (this.explosionBombPrefab)
        {
            object contact = null;
            object point = null;
            object damageReceiver = null;
            // Only the first contact counts; its point is read through runtime property lookup
            // rather than a typed field.
            contact = collision.contacts[0];
            point = RuntimeServices.GetProperty(contact, "point");
            // The explosion appears 2 units above the contact point with no rotation.
            UnityEngine.Object.Instantiate(this.explosionBombPrefab, new Vector3(RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(point, "x")), RuntimeServices.UnboxSingle(RuntimeServices.InvokeBinaryOperator("op_Addition", RuntimeServices.GetProperty(point, "y"), 2)), RuntimeServices.UnboxSingle(RuntimeServices.GetProperty(point, "z"))), Quaternion.identity);
            // Damage is dealt only when bomberBrain is assigned; otherwise the explosion is purely
            // visual.
            if (this.bomberBrain)
            {
                // Difficulty 1 to 4 maps to 30, 40, 50 and 60 damage; any other value, including
                // 0, gives 40.
                int difficulty = Game.inst.pprefsGameDifficulty;
                if (difficulty == 1)
                {
                    this.explosionDamage = 30f;
                }
                else if (difficulty == 2)
                {
                    this.explosionDamage = 40f;
                }
                else if (difficulty == 3)
                {
                    this.explosionDamage = 50f;
                }
                else if (difficulty == 4)
                {
                    this.explosionDamage = 60f;
                }
                else
                {
                    this.explosionDamage = 40f;
                }
                Collider[] hitColliders = Physics.OverlapSphere((Vector3)point, this.explosionRadius);
                for (int i = 0; i < hitColliders.Length; i++)
                {
                    this.meTag = hitColliders[i].transform.tag;
                    if ((this.meTag == "Player" || this.meTag == "CPU" || this.meTag == "Me"))
                    {
                        Vector3 closestPoint = hitColliders[i].ClosestPointOnBounds((Vector3)point);
                        float distance = Vector3.Distance(closestPoint, (Vector3)point);
                        // Linear falloff, for example at difficulty 2: a closest point 30 units
                        // away gives 1 - 30/120 = 0.75, times 40 = 30 damage. A point 120 or more
                        // units away gives 0, and a point inside the bounds gives the full 40.
                        this.hitPoints = 1f - Mathf.Clamp01(distance / this.explosionRadius);
                        this.hitPoints *= this.explosionDamage;
                        this.hitPoints = Mathf.Round(this.hitPoints);
                        if ((this.meTag == "Player" || this.meTag == "Me"))
                        {
                            // Player and Me use PlayerDamageControl with directHit true; CPU uses
                            // CPUDamageControl with false. The call is made by name, so the
                            // receiver needs an ApplyingDamage that accepts the float amount, the
                            // names and the flag.
                            damageReceiver = hitColliders[i].transform.gameObject.GetComponent(typeof(PlayerDamageControl));
                            if (RuntimeServices.ToBool(damageReceiver))
                            {
                                UnityRuntimeServices.Invoke(damageReceiver, "ApplyingDamage", new object[]
                                {
                                    this.hitPoints,
                                    this.bombNames,
                                    true
                                }, typeof(MonoBehaviour));
                            }
                        }
                        else if (this.meTag == "CPU")
                        {
                            damageReceiver = hitColliders[i].transform.gameObject.GetComponent(typeof(CPUDamageControl));
                            if (RuntimeServices.ToBool(damageReceiver))
                            {
                                UnityRuntimeServices.Invoke(damageReceiver, "ApplyingDamage", new object[]
                                {
                                    this.hitPoints,
                                    this.bombNames,
                                    false
                                }, typeof(MonoBehaviour));
                            }
                        }
                    }
                }
            }
        }
        // Runs on every collision, so the bomb never survives its first contact.
        UnityEngine.Object.Destroy(this.gameObject);
    }

    public void AttachCollider()
    {
        // The bomb cannot collide until this collider is added, one second after Main.
        this.gameObject.AddComponent(typeof(SphereCollider));
        if (this.audio && Game.inst.pbsCanSFX)
        {
            this.audio.Play();
        }
    }

    public void Main()
    {
        this.Invoke("AttachCollider", 1f);
    }
}
