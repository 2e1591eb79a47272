/*
 * Removes this component from its GameObject during Awake; Unity carries out the destroy at frame
 * end.
 */
using System;
using UnityEngine;

[Serializable]
public class SetGUITexture : MonoBehaviour
{
    public SetGUITexture()
    {
    }

    public void Awake()
    {
        UnityEngine.Object.Destroy(this);
    }

    public void Main()
    {
    }

    public GUITexture OverlayGUIBG;
}
