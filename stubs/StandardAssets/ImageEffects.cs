// Stand-in for Unity's Standard Assets image effects MotionBlur and GlowEffect: a renderer is not rebuilt, so they are
// plain Behaviours that the game switches on and off.
using UnityEngine;

/// <summary>
/// Both render nothing here, unlike the Standard Assets effects.
/// </summary>
public class MotionBlur : MonoBehaviour
{
}

public class GlowEffect : MonoBehaviour
{
}
