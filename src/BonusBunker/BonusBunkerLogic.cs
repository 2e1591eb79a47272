/*
 * A bunker that is destroyed by any damage. Both damage methods, and BeenHit called from
 * DestroyBunker, reset the bonus icon when bunkerType is "radar" and then network-destroy the
 * object. The default "NA" skips the icon reset.
 */
using Boo.Lang.Runtime;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BonusBunkerLogic : MonoBehaviour
{
    public string bunkerType;

    // Methods
    public BonusBunkerLogic()
    {
        this.bunkerType = "NA";
    }

    public void ApplyingDamage(int damage, UnityScript.Lang.Array kn, bool directHit)
    {
        ResetShite();
        Network.Destroy(this.gameObject);
    }

    public void ApplyingDamageDumb()
    {
        ResetShite();
        Network.Destroy(this.gameObject);
    }

    public void OnNetworkInstantiate(NetworkMessageInfo msg)
    {
        // Enables the NetworkView once the object has been network-instantiated, setting the
        // property by name at runtime.
        RuntimeServices.SetProperty(this.GetComponent(typeof(NetworkView)), "enabled", true);
    }

    public void BeenHit()
    {
        ApplyingDamageDumb();
    }

    public void ResetShite()
    {
        if (bunkerType == "radar")
        {
            Game.inst.ResetIcon("bonus");
        }
    }

    public void Main()
    {
    }
}
