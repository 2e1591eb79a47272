/*
 * Drops the shell prefab onto and near a CPU turret, with a CPU brain as the shooter. It checks
 * the armour lost and the private hit flags the brain records, which are read through reflection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class ShellTests : GameTest
{
	static T Heard<T>(CPUTurretBrain brain, string field)
	{
		// GetField returns null for a renamed or missing field, which makes GetValue throw.
		return (T)typeof(CPUTurretBrain).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(brain);
	}
	static int Armour(GameObject cpu) { return ((CPUDamageControl)cpu.GetComponent(typeof(CPUDamageControl))).armour; }

	/// <summary>The shell prefab falls onto a point, fired by a CPU turret's brain, until it has exploded.</summary>
	static void Drop(Vector3 at, CPUTurretBrain shooter)
	{
		// The shell starts 10 units above the point, falling at 20 a second, and RunUntil allows 3
		// seconds for it to explode.
		Rigidbody shell = (Rigidbody)Object.Instantiate(Prefabs.Shell, at + Vector3.up * 10, Quaternion.identity);
		GenericProjectileLogic logic = (GenericProjectileLogic)shell.GetComponent(typeof(GenericProjectileLogic));
		logic.brainsCPU = shooter;
		logic.shooterNames = new UnityScript.Lang.Array("CPU1", shooter.name);
		shell.velocity = Vector3.down * 20;
		Assert.True(RunUntil(() => shell == null, 3));
	}

	[Fact]
	public void ACPUsShellDamagesWhatItLandsOnOrNearAndTellsItsShooter()
	{
		StartGame();
		CeaseFire();
		CPUTurretBrain shooter = (CPUTurretBrain)CPUs[0].GetComponent(typeof(CPUTurretBrain));
		GameObject target = CPUs[1];

		Drop(target.transform.position, shooter);
		Assert.Equal(75, Armour(target));
		Assert.True(Heard<bool>(shooter, "directHit"));

		Drop(target.transform.position + Vector3.right * (2 + 4), shooter);
		// At six units off, (1 - 4/15) * 25 is about 18.3, which rounds to 18, so armour goes from
		// 75 to 57.
		Assert.Equal(75 - Mathf.RoundToInt((1 - 4 / 15f) * 25), Armour(target));
		Assert.False(Heard<bool>(shooter, "directHit"));
		Assert.True(Heard<bool>(shooter, "gotBlastRadiusHit"));

		// A shell far from everything sets rollbackMV and clears gotBlastRadiusHit.
		Drop(new Vector3(300, 0, 0), shooter);
		Assert.True(Heard<bool>(shooter, "rollbackMV"));
		Assert.False(Heard<bool>(shooter, "gotBlastRadiusHit"));
	}
}
