/*
 * Component with no behaviour; its constructor and Main are both empty.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class CoolCamControl : MonoBehaviour
{
    // Methods
    public CoolCamControl()
    {
    }

    public void Main()
    {
    }
}
