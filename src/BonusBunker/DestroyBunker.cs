/*
 * Passes any damage on this object to the linked bunker's BeenHit, ignoring the amount; nothing
 * happens if brain is unassigned.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DestroyBunker : MonoBehaviour
{
    public BonusBunkerLogic brain;

    // Methods
    public DestroyBunker()
    {
    }

    public void ApplyingDamage(int damage, UnityScript.Lang.Array kn, bool directHit)
    {
        if (brain)
        {
            brain.BeenHit();
        }
    }

    public void Main()
    {
    }
}
