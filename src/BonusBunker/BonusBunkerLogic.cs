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
        BonusBunkerLogic obj = this;
        obj.ResetShite();
        Network.Destroy(this.gameObject);
    }

    public void ApplyingDamageDumb()
    {
        BonusBunkerLogic obj = this;
        obj.ResetShite();
        Network.Destroy(this.gameObject);
    }

    public void OnNetworkInstantiate(NetworkMessageInfo msg)
    {
        RuntimeServices.SetProperty(this.GetComponent(typeof(NetworkView)), "enabled", true);
    }

    public void BeenHit()
    {
        BonusBunkerLogic obj = this;
        obj.ApplyingDamageDumb();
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
