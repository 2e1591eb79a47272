/*
 * Fires projectiles and guided missiles for a player and ties them to the owner's HUD and camera.
 * Projectiles go out through ShootProjectileNow, which makes every peer run Fire and build its own
 * local copy; only the owning peer wires up the HUD follower, camera follow and brains reference.
 * Missiles are created once with Network.Instantiate in LaunchMissile. Later nudge and
 * self-destruct requests are sent as RPCs and act on the latest projectile held in
 * instantiatedProjectile and pLogic on each peer.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerFireControl : MonoBehaviour
{
    public Rigidbody projectile;

    public Rigidbody guidedMissile;

    public Transform muzzleBlast;

    public Collider[] ignoreMe;

    public MainPanoCameraLogic panoCamBrains;

    public PlayerMainLogic brains;

    public Texture2D projectileFollower;

    public Texture2D projectileFollowerWht;

    public Texture2D projectileFollowerMB;

    private GameObject projFollower;

    private ProjectileFollower projFBrain;

    public GenericProjectileLogic pLogic;

    public HomingMissileLogic missileLogic;

    public Rigidbody instantiatedProjectile;

    public Rigidbody instantiatedMissile;

    public virtual void Awake()
    {
        if (brains.networkView.isMine)
        {
            // Level names containing Ring or Monolith swap the normal HUD follower texture for the
            // white one; the megablast texture is unchanged.
            string checkLevel = ((string)(Boo.Lang.Runtime.RuntimeServices.Coerce(Game.inst.scoreAndStats["level"], typeof(string))));
            if (checkLevel.IndexOf("Ring") != -1 || checkLevel.IndexOf("Monolith") != -1)
            {
                projectileFollower = projectileFollowerWht;
            }

            // The follower object is found by tag and hidden until a shot is fired; only the owner
            // sets it up.
            projFollower = GameObject.FindWithTag("projFollower");
            projFBrain = ((ProjectileFollower)(projFollower.GetComponent(typeof(ProjectileFollower))));
            TurnOffHUDFollower();
        }
    }

    public virtual void ShootProjectileNow(int megaBlast, float mv)
    {
        if (networkView)
        {
            networkView.RPC("Fire", RPCMode.All, megaBlast, mv);
        }

        // The shots counter is raised only on the calling peer, through a late-bound addition on
        // the stats table value.
        Game.inst.scoreAndStats["shots"] = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Game.inst.scoreAndStats["shots"], 1);
    }

    public virtual void TellProjectileToSelfDestruct()
    {
        // The flag is set locally before every peer is told to destroy its copy.
        Game.inst.selfDestructShell = true;

        networkView.RPC("SelfDestruct", RPCMode.All);
    }

    [RPC]
    public virtual void Fire(int megaBlast, float mv)
    {
        MuzzleBlast();

        // Each peer instantiates its own projectile locally, so copies are not network objects and
        // stay in step only through the RPCs in this class.
        instantiatedProjectile = (Rigidbody)Instantiate(projectile, transform.position, transform.rotation);

        instantiatedProjectile.freezeRotation = true;
        instantiatedProjectile.name = "projectilePlayer";

        // Collisions between the new projectile and each collider in ignoreMe are turned off
        // before it starts moving.
        for (int i = 0, ignoreMeCount = ignoreMe.Length; i < ignoreMeCount; i++)
        {
            var ignored = ignoreMe[i];
            Physics.IgnoreCollision((Collider)
                        RuntimeServices.Coerce(instantiatedProjectile.collider, typeof(Collider)), ignored);
        }

        // The muzzle velocity mv is applied along this transform's local forward axis, converted
        // to world space.
        instantiatedProjectile.velocity = transform.TransformDirection(new Vector3(x: 0, y: 0, z: mv));

        // The owner's copy gets the HUD follower, camera follow and a live brains reference; other
        // peers mark their copy with notClone false and no brains.
        if (brains.networkView.isMine)
        {
            SetUpHUDFollower(instantiatedProjectile.transform, megaBlast);

            pLogic = ((GenericProjectileLogic)instantiatedProjectile.gameObject.GetComponent(typeof(GenericProjectileLogic)));

            if (pLogic)
            {
                if (panoCamBrains)
                {
                    if (Game.inst.pprefsMainCamFollow)
                    {
                        panoCamBrains.StartCoroutine_Auto(panoCamBrains.StartMainCamFollow(pLogic.camPos));
                    }
                    else
                    {
                        panoCamBrains.StartSideCamFollow(pLogic.camPos);
                    }
                }

                pLogic.megaBlast = megaBlast;

                pLogic.brains = brains;
                pLogic.brainsCPU = null;

                pLogic.shooterNames[0] = Game.igID;
                pLogic.shooterNames[1] = Game.inst.pprefsUserName;
            }
        }
        else
        {
            pLogic = ((GenericProjectileLogic)instantiatedProjectile.gameObject.GetComponent(typeof(GenericProjectileLogic)));
            pLogic.notClone = false;

            pLogic.megaBlast = megaBlast;

            pLogic.brains = null;
            pLogic.brainsCPU = null;

            pLogic.shooterNames[0] = Game.igID;
            pLogic.shooterNames[1] = Game.inst.pprefsUserName;
        }
    }

    public virtual void LaunchMissile(Transform targetToKill, float mv)
    {
        MuzzleBlast();

        // Unlike Fire, the missile is created once with Network.Instantiate in group 0, so remote
        // peers receive it from the network rather than through an RPC.
        instantiatedMissile = (Rigidbody)Network.Instantiate(guidedMissile, transform.position, transform.rotation, 0);

        instantiatedMissile.name = "missilePlayer";

        for (int i = 0, ignoreMeCount = ignoreMe.Length; i < ignoreMeCount; i++)
        {
            var ignored = ignoreMe[i];
            Physics.IgnoreCollision((Collider)
                        RuntimeServices.Coerce(instantiatedMissile.collider, typeof(Collider)), ignored);
        }

        // Missiles launch at 85 percent of mv, so mv 40 gives a forward speed of 34.
        instantiatedMissile.velocity = transform.TransformDirection(new Vector3(x: 0, y: 0, z: mv * 0.85f));

        if (brains.networkView.isMine)
        {
            SetUpHUDFollower(instantiatedMissile.transform, 0);

            missileLogic = ((HomingMissileLogic)instantiatedMissile.gameObject.GetComponent(typeof(HomingMissileLogic)));

            if (missileLogic)
            {
                if (panoCamBrains)
                {
                    if (Game.inst.pprefsMainCamFollow)
                    {
                        panoCamBrains.StartCoroutine_Auto(panoCamBrains.StartMainCamFollow(missileLogic.camPos));
                    }
                    else
                    {
                        panoCamBrains.StartSideCamFollow(missileLogic.camPos);
                    }

                    // The missile camera flag is set only when a pano camera is assigned.
                    Game.inst.missileCamFollow = true;
                }

                missileLogic.brains = brains;

                missileLogic.shooterNames[0] = Game.igID;
                missileLogic.shooterNames[1] = Game.inst.pprefsUserName;

                // Without a target, the missile's targetToKill and painted fields are left as they
                // are.
                if (targetToKill)
                {
                    missileLogic.targetToKill = targetToKill;
                    missileLogic.painted = true;
                }
            }
        }

        // Missile launches count toward the same shots total as projectiles.
        Game.inst.scoreAndStats["shots"] = Boo.Lang.Runtime.RuntimeServices.InvokeBinaryOperator("op_Addition", Game.inst.scoreAndStats["shots"], 1);
    }

    public virtual void MuzzleBlast()
    {
        // Sound plays only when an AudioSource is present and sound effects are enabled in the
        // game settings.
        if (audio && Game.inst.pbsCanSFX)
        {
            audio.Play();
        }

        if (muzzleBlast)
        {
            Instantiate(muzzleBlast, transform.position, transform.rotation);
        }
    }

    [RPC]
    public virtual void SelfDestruct()
    {
        // Only the most recent projectile's logic is told to self-destruct, since pLogic is
        // overwritten on each Fire.
        if (pLogic)
        {
            pLogic.SelfDestruct();
        }
    }

    public virtual void NudgeProjectile(string dir)
    {
        Vector3 nudgeVect = Vector3.zero;
        // Left and right map to the local negative and positive x axis in world space; any other
        // string leaves a zero vector, which is still broadcast.
        switch (dir)
        {
            case "left":
                nudgeVect = transform.TransformDirection(new Vector3(x: 1 * -1, y: 0, z: 0));
                break;
            case "right":
                nudgeVect = transform.TransformDirection(new Vector3(x: 1 * 1, y: 0, z: 0));
                break;
        }

        networkView.RPC("SetProjectileNudge", RPCMode.All, nudgeVect);
    }

    [RPC]
    public virtual void SetProjectileNudge(Vector3 amt)
    {
        if (instantiatedProjectile)
        {
            // The nudge adds to the current velocity, so nudges stack; two right nudges add two
            // units along the local x axis.
            instantiatedProjectile.velocity = instantiatedProjectile.velocity + amt;
        }
    }

    public virtual void SetUpHUDFollower(Transform t, int mb)
    {
        // A megaBlast value of 0 uses the normal follower texture and any other value the
        // megablast one.
        if (mb == 0)
        {
            projFBrain.projGrid = projectileFollower;
        }
        else
        {
            projFBrain.projGrid = projectileFollowerMB;
        }

        projFBrain.target = t;
        // Target and texture must be set before DoSetup, after which the follower object is shown.
        projFBrain.DoSetup();

        projFollower.active = true;
    }

    public virtual void TurnOffHUDFollower()
    {
        projFollower.active = false;
        // On clients the GUITexture component is left enabled while its object is inactive.
        if (Network.isClient)
        {
            projFollower.guiTexture.enabled = true;
        }
    }
}
