/*
 * Tracks a player's armour, kept between 0 and 100 by the clamps and raised back to 100 by a
 * refill, and keeps it in step across the network. Local callers use ApplyingDamage,
 * ApplyingDamageDumb or SettingArmour, which broadcast RPCs to every peer. Each peer then runs
 * ApplyDamage or SetArmour, and only the owning peer drives death, HUD, sound and smoke through
 * the PlayerMainLogic found in Awake.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerDamageControl : MonoBehaviour
{
    public int armour;

    public Transform smoke;

    private PlayerMainLogic brain;

    public PlayerDamageControl()
    {
        armour = 100;
    }

    public virtual void Awake()
    {
        brain = (PlayerMainLogic)gameObject.GetComponent(typeof(PlayerMainLogic));
    }

    public virtual void OnCollisionEnter()
    {
        SoundManager.instSM.PlaySoundFX("hitArmour");
    }

    public virtual void ApplyingDamage(int d, global::UnityScript.Lang.Array shooterNames, bool directHit)
    {
        // The shooter list is flattened into one string so it can travel as an RPC argument;
        // ApplyDamage splits it back on commas.
        string name = Game.inst.StringBuilder(shooterNames);
        if (networkView)
        {
            networkView.RPC("ApplyDamage", RPCMode.All, d, name, directHit);
        }
    }

    public virtual void ApplyingDamageDumb(int d, global::UnityScript.Lang.Array shooterNames)
    {
        // Same as ApplyingDamage except the hit is always reported as direct.
        string name = Game.inst.StringBuilder(shooterNames);
        if (networkView)
        {
            networkView.RPC("ApplyDamage", RPCMode.All, d, name, true);
        }
    }

    public virtual void SettingArmour(int mode)
    {
        // Mode 1 refills to 100 and mode 2 adds 5, so 97 becomes 102 and is clamped to 100; any
        // other mode leaves armour as is but still broadcasts it.
        switch (mode)
        {
            case 1:
                armour = 100;
                break;
            case 2:
                armour += 5;
                break;
        }

        if (armour > 100) armour = 100;

        if (networkView)
        {
            networkView.RPC("SetArmour", RPCMode.All, armour);
        }
    }

    public virtual int ReturnDamage()
    {
        return armour;
    }

    [RPC]
    public virtual void ApplyDamage(int d, string shooterNames, bool directHit)
    {
        global::UnityScript.Lang.Array shooterArray = (global::UnityScript.Lang.Array)shooterNames.ToString().Split(new[] { ","[0] });
        // Every peer subtracts the damage, so armour can fall below zero; only the owner acts on
        // the result.
        armour -= d;

        if (networkView.isMine)
        {
            // At zero or below, the owner records the killer names, starts the damage check
            // coroutine on PlayerMainLogic and has all peers spawn smoke at this position and
            // rotation.
            if (!(armour > 0))
            {
                brain.myKiller = shooterArray;
                brain.StartCoroutine_Auto(brain.CheckMyDamage());

                if (networkView)
                {
                    networkView.RPC("CreateSmoke", RPCMode.All, transform.position, transform.rotation);
                }
            }
            else
            {
                brain.ChangeGUIArmourIcons(armour);
                brain.PlayDamageStateSoundFx(armour, directHit);
                brain.ChangeSmudgeScreens(armour);
            }
            brain.ShakeMeCamera();
        }
    }

    [RPC]
    public virtual void SetArmour(int armor)
    {
        // The owner keeps its own value, since it set armour before broadcasting.
        if (!networkView.isMine)
        {
            armour = armor;
        }

        if (armour > 100)
        {
            armour = 100;
        }
    }

    [RPC]
    public virtual void CreateSmoke(Vector3 pos, Quaternion rot)
    {
        // Smoke spawns only when the game's smoke-and-fire option is on and a prefab is assigned.
        if (Game.inst.pbsSmokeAndFire && smoke)
        {
            Instantiate(smoke, pos, rot);
        }
    }
}
