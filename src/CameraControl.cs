/*
 * Applies the game's stored settings when the camera starts, turning this object's MotionBlur and
 * GlowEffect components on or off to match Game.inst.pbsMotionBlur and Game.inst.pbsGlow.
 */
using System;
using UnityEngine;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class CameraControl : MonoBehaviour
{
	public void Start()
	{
		if (Game.inst.pbsMotionBlur)
		{
			RuntimeServices.SetProperty(GetComponent(typeof(MotionBlur)), "enabled", true);
		}
		else
		{
			RuntimeServices.SetProperty(GetComponent(typeof(MotionBlur)), "enabled", false);
		}
		if (Game.inst.pbsGlow)
		{
			RuntimeServices.SetProperty(GetComponent(typeof(GlowEffect)), "enabled", true);
		}
		else
		{
			RuntimeServices.SetProperty(GetComponent(typeof(GlowEffect)), "enabled", false);
		}
	}

	public void Main()
	{
	}
}
