/*
 * Fires the CPU turret's weapon on every peer. ShootNow, only after play has begun, broadcasts
 * Fire with a muzzle speed and a weapon selector. Fire plays the muzzle sound and effect, and for
 * selector 1 spawns a shell that ignores the listed colliders. The owning peer then links the
 * shell's projectile logic to this turret brain, and other peers mark their copy as not the
 * original.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class CPUFireControl : MonoBehaviour
{
	public Rigidbody projectile;

	public Transform muzzleBlast;

	public Rigidbody guidedMissile;

	public Collider[] ignoreMe;

	public CPUTurretBrain brains;

	public GenericProjectileLogic logic;

	public CPUFireControl()
	{
	}

	public void ShootNow(float mv, int which)
	{
		if (Game.inst.beginPlay)
		{
			networkView.RPC("Fire", RPCMode.All, mv, which);
		}
	}

	[RPC]
	public void Fire(float mv, int which)
	{
		Rigidbody shell = null;
		MuzzleBlast();
		if (which == 1)
		{
			shell = (Rigidbody)UnityEngine.Object.Instantiate(projectile, transform.position, transform.rotation);
			shell.freezeRotation = true;
			shell.name = RuntimeServices.op_Addition(transform.root.name, "shell");
			int i = 0;
			Collider[] colliders = ignoreMe;
			for (int length = colliders.Length; i < length; i++)
			{
				Physics.IgnoreCollision((Collider)RuntimeServices.Coerce(shell.collider, typeof(Collider)), colliders[i]);
			}
			// mv is applied along the muzzle's local forward axis, so 50 becomes 50 units per
			// second straight out of the muzzle in world space.
			shell.velocity = transform.TransformDirection(new Vector3(0f, 0f, mv));
		}
		if (brains.networkView.isMine)
		{
			logic = (GenericProjectileLogic)shell.gameObject.GetComponent(typeof(GenericProjectileLogic));
			if (logic)
			{
				logic.brains = null;
				logic.brainsCPU = brains;
				logic.shooterNames[0] = transform.root.name;
				logic.shooterNames[1] = transform.root.name;
			}
		}
		else
		{
			logic = (GenericProjectileLogic)shell.gameObject.GetComponent(typeof(GenericProjectileLogic));
			logic.notClone = false;
		}
	}

	public void MuzzleBlast()
	{
		if (audio && Game.inst.pbsCanSFX)
		{
			audio.Play();
		}
		if (muzzleBlast)
		{
			UnityEngine.Object.Instantiate(muzzleBlast, transform.position, transform.rotation);
		}
	}

	public void Main()
	{
	}
}
