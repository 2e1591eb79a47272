/*
 * Tests level events and single game components. Bombers and bombs, dropships, the bonus bunker,
 * time bonuses, and CPU aiming and velocity correction run in a started game. Asteroids,
 * destructable objects and a neutral's shell are built alone with StandIn.Build. Blast tests
 * record every turret's armour just before the frame in which the blast object disappears. They
 * then compare the loss with a falloff computed from the distance between the blast point and each
 * turret's collider bounds, with a radius of 120. Fixed Random seeds make the bomber and CPU
 * targeting cases repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEventsTests : GameTest
{
	static PlayerMainLogic Player { get { return Game.inst.playerBrain; } }

	/// <summary>
	/// All turrets that can take blast damage: the CPUs and the player's turret, tagged "Me".
	/// </summary>
	static GameObject[] Turrets { get { return CPUs.Concat(GameObject.FindGameObjectsWithTag("Me")).ToArray(); } }

	static int ArmourOf(GameObject turret)
	{
		CPUDamageControl cpu = (CPUDamageControl)turret.GetComponent(typeof(CPUDamageControl));
		// A missing CPUDamageControl tests false, so the player's turret falls through to
		// PlayerDamageControl.
		return cpu ? cpu.armour : ((PlayerDamageControl)turret.GetComponent(typeof(PlayerDamageControl))).armour;
	}

	/// <summary>The blast's damage to a turret: full at the point, none at the radius, by the distance to its collider.</summary>
	static int Falloff(GameObject turret, Vector3 point, float damage, float radius)
	{
		Collider box = (Collider)turret.GetComponent(typeof(Collider));
		float distance = Vector3.Distance(box.ClosestPointOnBounds(point), point);
		// With the blast point inside the bounds the distance is 0 and the damage is full; e.g. 30
		// damage at 60 of a 120 radius gives round(30 × 0.5) = 15, and at 120 or more it gives 0.
		return (int)Mathf.Round(damage * (1 - Mathf.Clamp01(distance / radius)));
	}

	/// <summary>Runs frames until the blast; checks that each turret lost, in that frame, its falloff share of the blast there.</summary>
	static void AssertBlastDamage(Func<bool> blown, Func<Vector3> point, float damage, Action beforeFrame = null)
	{
		Dictionary<GameObject, int> before = null;
		// The null check forces at least one pass. Because the armour is recorded before each
		// step, and the loop stops right after the step in which blown() turns true, before holds
		// the armour from just before the blast frame. The loop gives up after 500 frames, or 10
		// s.
		for (int i = 0; i < 500 && (before == null || !blown()); i++)
		{
			before = Turrets.ToDictionary(t => t, ArmourOf);
			// Runs after the snapshot and before the step, so callers can record the blast
			// position or start the hit in that same frame.
			if (beforeFrame != null) beforeFrame();
			StandIn.Step();
		}
		Assert.True(blown());
		Vector3 at = point();
		// At least one turret must be within reach, or the per-turret checks below would pass
		// trivially.
		Assert.Contains(before.Keys, t => Falloff(t, at, damage, 120) > 0);
		foreach (GameObject t in before.Keys)
			Assert.Equal(before[t] - Falloff(t, at, damage, 120), ArmourOf(t));
	}

	/// <summary>On Beginner the level's bomber command plans its first mission once its Start has waited 95 s: a bomber 5 to 15 s
	/// later; this plans it at once.</summary>
	static GameObject ABomberOnItsMission()
	{
		StartGame();
		BomberCommandLogic command = (BomberCommandLogic)UnityEngine.Object.FindObjectOfType(typeof(BomberCommandLogic));
		Assert.NotNull(command);
		StandIn.Step(); // its Start: the 95 s wait, which sets the timer a mission counts down
		Assert.Null(GameObject.FindWithTag("Bomber"));
		// Planning now skips the 95 s wait, and the bomber must appear 5 to 15 s later.
		command.PlanNewBomberMission(1);
		float planned = Time.time;
		Assert.True(RunUntil(() => GameObject.FindWithTag("Bomber") != null, 16));
		// 15.1 allows for the end of the window falling between frames.
		Assert.InRange(Time.time - planned, 5, 15.1f);
		Assert.True(Game.inst.bomberLaunched);
		return GameObject.FindWithTag("Bomber");
	}

	[Fact]
	public void OnBeginnerABomberDropsABombThatDamagesTheTurretsWithFalloff()
	{
		// A fixed seed makes the bomber's mission and its drop point repeat from run to run.
		UnityEngine.Random.InitState(3);
		ABomberOnItsMission();

		// dropped over the terrain, it falls and blows up on what it meets: 30 on Beginner, none at 120
		Assert.True(RunUntil(() => GameObject.Find("Bomb(Clone)") != null, 10));
		Vector3 dropped = GameObject.Find("Bomb(Clone)").transform.position;
		// The falloff is measured from 2 units below the big explosion.
		AssertBlastDamage(() => GameObject.Find("Bomb(Clone)") == null, () => GameObject.Find("BigExplosion(Clone)").transform.position - Vector3.up * 2, 30);
		Vector3 blast = GameObject.Find("BigExplosion(Clone)").transform.position;
		// The bomb falls straight down, so the blast matches the drop point in x and z to two
		// decimals.
		Assert.Equal(dropped.x, blast.x, 2);
		Assert.Equal(dropped.z, blast.z, 2);
	}

	[Fact]
	public void ABomberShotDownBlowsUpWhereItFliesDamagingTheTurretsWithFalloff()
	{
		UnityEngine.Random.InitState(3);
		GameObject bomber = ABomberOnItsMission();

		// grown in and over the turrets, a player's shell brings it down: 60 on Beginner, none at 120, and the bonus is the player's
		BomberLogic brain = (BomberLogic)bomber.GetComponent(typeof(BomberLogic));
		// The wait ends when the bomber has grown to full scale and is within 120 of some turret,
		// so its blast must hurt one.
		Assert.True(RunUntil(() => brain.bomberBody.localScale.x >= brain.localObjScale
			&& Turrets.Any(t => Falloff(t, bomber.transform.position, 60, 120) > 0), 20));
		Vector3 flying = Vector3.zero;
		Game.inst.pbsSmokeAndFire = false; // the blast hurts as much with the smoke and fire effects off, only unseen
		Rigidbody shell = PlayersShellOnto(bomber.transform.position, 4);
		// The shell's destruction marks the hit frame; flying is refreshed before every frame, so
		// it holds the bomber's position just before the blast.
		AssertBlastDamage(() => !shell, () => flying, 60, () => flying = bomber.transform.position);
		// With the effects off, no explosion object is spawned, yet the damage above still landed.
		Assert.Null(GameObject.Find("BigExplosion(Clone)"));
		Assert.True(bomber == null);
		Assert.False(Game.inst.bomberLaunched);
		// The player is credited with one bomber and its 15000 bonus, and a new bomber may launch
		// again.
		Assert.Equal(1, Convert.ToInt32(Game.inst.scoreAndStats["bombers"]));
		Assert.Equal(15000, Convert.ToInt32(Game.inst.scoreAndStats["bscore"]));
	}

	[Theory]
	[InlineData(0)]
	[InlineData(4)]
	public void OnPracticeAndUberADestroyedCPUCallsADropshipThatLandsANewOne(int difficulty)
	{
		UnityEngine.Random.InitState(1);
		Load("01MainMenu");
		Game.inst.pprefsGameDifficulty = difficulty; // the demo's menu sets Beginner and shows no choice
		StartFromTheMenu();
		Assert.Equal(difficulty, Game.inst.pprefsGameDifficulty);
		// These difficulties have no bomber command in the level.
		Assert.Null(UnityEngine.Object.FindObjectOfType(typeof(BomberCommandLogic)));

		GameObject dead = CPUs[0];
		Vector3 spot = dead.transform.position;
		PlayerHits(dead, 100);
		StandIn.Step();
		Assert.Equal(2, Game.inst.cpuTurretCount);
		// Up to 26 s for the dropship to arrive, then 40 s for it to set down a turret named
		// DSCPU.
		Assert.True(RunUntil(() => GameObject.FindWithTag("dropship") != null, 26), "no dropship came");
		Assert.True(RunUntil(() => GameObject.Find("DSCPU") != null, 40), "the dropship landed no turret");
		Assert.True(Game.inst.dropShipSent);

		// a new CPU turret on the ground near the dead one's spot, in the game
		GameObject landed = GameObject.Find("DSCPU");
		Assert.Equal("CPU", landed.tag);
		Assert.Equal(0, landed.transform.position.y, 2);
		// Distance on the level plane only, so the drop point may be up to 17 units from the dead
		// turret's spot.
		Assert.InRange(Vector3.Distance(Flat(spot), Flat(landed.transform.position)), 0, 17);
		Assert.NotNull(landed.GetComponent(typeof(CPUTurretBrain)));
		int count = Game.inst.cpuTurretCount;
		StandIn.Step();
		// The new turret is counted a frame after landing.
		Assert.Equal(count + 1, Game.inst.cpuTurretCount);
	}

	[Fact]
	public void ADropshipShotDownBlowsUpDamagingTheTurretsWithFalloffAlsoWithTheSmokeAndFireEffectsOff()
	{
		StartGame();
		CeaseFire();
		Game.inst.pbsSmokeAndFire = false;
		// A dropship 6 units above a CPU, so its blast is sure to reach that turret.
		Transform ship = (Transform)Network.Instantiate(Prefabs.Dropship, CPUs[0].transform.position + Vector3.up * 6, Quaternion.identity, 0);
		DropshipDamageControl damage = (DropshipDamageControl)ship.GetComponent(typeof(DropshipDamageControl));
		Vector3 at = Vector3.zero;
		// a shell's hit: 60 on Beginner, none at 120
		AssertBlastDamage(() => ship == null, () => at, 60, () =>
		{
			// Runs only on the first frame: it records the ship's position and applies a lethal
			// 100 damage as the player, so the blast frame follows.
			if (at != Vector3.zero) return;
			at = ship.position;
			damage.ApplyingDamage(100, new UnityScript.Lang.Array(Game.igID, Game.inst.pprefsUserName), true);
		});
		// With smoke and fire off, the blast damages without spawning an explosion object.
		Assert.Null(GameObject.Find("BigExplosion(Clone)"));
	}

	[Fact]
	public void WhenTheBonusTimerRunsOutTheRadarBunkerAppearsOnABonusSpot()
	{
		StartGame();
		Assert.True(RunUntil(() => Game.inst.runGameTimer, 10));
		Assert.Null(GameObject.FindWithTag("Radar-bunker"));
		StandIn.TakeLog();

		// A near-zero bonus timer makes the bunker spawn within the next second.
		Game.inst.bonusTimer = 0.1f;
		Assert.True(RunUntil(() => GameObject.FindWithTag("Radar-bunker") != null, 1));
		Assert.True(Game.inst.bonusDone);
		Assert.True(Game.inst.bonusSpawned);
		Assert.Contains(StandIn.TakeLog(), l => l.StartsWith("sound spawnedBonus"));
		// The bunker stands on the ground at height 0.
		Assert.Equal(0, GameObject.FindWithTag("Radar-bunker").transform.position.y, 2);

		StandIn.Run(2);
		// Two more seconds must not spawn a second bunker.
		Assert.Single(GameObject.FindGameObjectsWithTag("Radar-bunker"));
	}

	[Fact]
	public void APlayersKillAndADestroyedBunkerAddTime()
	{
		StartGame();
		Assert.True(RunUntil(() => Game.inst.runGameTimer, 10));

		// a kill: the direct hit's bonus on Beginner (60) and the kill's (2 x 40)
		GameObject cpu = CPUs[0];
		PlayerHits(cpu, 75);
		// 75 armour plus the shell's direct hit destroys the turret; the time gained is 60 + 80 =
		// 140 seconds.
		Assert.Equal(60 + 80, TimeAddedByAShellOn(cpu), 0.01);
		Assert.True(cpu == null);
		Assert.Equal(1, Convert.ToInt32(Game.inst.scoreAndStats["destroyedC"]));

		// a bunker: a quarter of the direct hit's bonus
		GameObject bunker = GameObject.FindWithTag("Nuke-bunker");
		// 60 / 4 = 15 in integer arithmetic.
		Assert.Equal(60 / 4, TimeAddedByAShellOn(bunker), 0.01);
		Assert.True(bunker == null);
	}

	static float TimeAddedByAShellOn(GameObject target)
	{
		float before = Game.inst.timeLeft;
		int frames = 0;
		Rigidbody shell = PlayersShellOnto(target.transform.position, 6);
		// Steps until the shell is gone, giving up after 100 frames.
		while (shell && frames < 100)
		{
			StandIn.Step();
			frames++;
		}
		// Each 0.02 s frame also counted the clock down, so those seconds are added back; e.g. 10
		// frames return 0.2 s.
		return Game.inst.timeLeft - before + frames * 0.02f;
	}

	/// <summary>The turret this head faces, as CPUTurretBrain turns it to its target.</summary>
	static GameObject Faced(Transform head)
	{
		// Skips the head's own turret and compares only level directions, within half a degree.
		return Turrets.FirstOrDefault(t => t.transform.root != head.root
			&& Vector3.Angle(Flat(head.forward), Flat(t.transform.position - head.position)) < 0.5f);
	}

	/// <summary>
	/// Drops height, so angles and distances are measured on the level plane.
	/// </summary>
	static Vector3 Flat(Vector3 v) { v.y = 0; return v; }

	[Fact]
	public void ACPUTurretTurnsToATargetPitchesAndFiresAlongItsBarrel()
	{
		// A fixed seed makes the target choice repeat.
		UnityEngine.Random.InitState(1);
		StartGame();
		GameObject cpu = CPUs[0];
		CPUTurretBrain brain = (CPUTurretBrain)cpu.GetComponent(typeof(CPUTurretBrain));
		StandIn.TakeLog();
		Assert.True(RunUntil(() => GameObject.Find(cpu.name + "shell") != null, 20), "the CPU did not fire");

		// its head faces a turret, its barrel is raised within its limit, and the shell leaves the muzzle along it at its muzzle velocity
		Assert.NotNull(Faced(brain.turret));
		// A raised barrel has a negative x euler angle, so an angle of 350 gives a pitch of 10 and
		// 0 stays 0.
		float pitch = (360 - brain.barrel.localEulerAngles.x) % 360;
		Assert.InRange(pitch, 0, brain.maxPitchAngle);
		Rigidbody shell = GameObject.Find(cpu.name + "shell").rigidbody;
		Assert.Equal(brain.shootfrom.position, shell.transform.position);
		// The shell leaves along the muzzle's forward direction at muzzleVelocity, so its climb
		// angle equals the barrel's pitch.
		Assert.True(Vector3.Distance(brain.shootfrom.forward * brain.muzzleVelocity, shell.velocity) < 0.01f);
		Assert.Equal(pitch, Vector3.Angle(Flat(shell.velocity), shell.velocity), 0.1);
		Assert.True(brain.myProjecileInFlight);
		Assert.Contains("sound turretFire on muzzle", StandIn.TakeLog());
	}

	/// <summary>This CPU's next shell, as it leaves the muzzle.</summary>
	static Rigidbody NextShell(GameObject cpu)
	{
		Assert.True(RunUntil(() => GameObject.Find(cpu.name + "shell") != null, 20), "the CPU did not fire");
		return GameObject.Find(cpu.name + "shell").rigidbody;
	}

	/// <summary>Sets the shell down onto bare ground this far (level) from the turret; returns its distance to where it landed.</summary>
	static float LandsAt(Rigidbody shell, Transform turret, float distance)
	{
		RaycastHit hit = new RaycastHit();
		// Tries headings every 5° around the turret until a ray from 50 up hits terrain within
		// 100. Points beyond 190 on x or z are skipped.
		for (int angle = 0; angle < 360 && hit.transform == null; angle += 5)
		{
			Vector3 above = turret.position + Quaternion.Euler(0, angle, 0) * Vector3.forward * distance + Vector3.up * 50;
			if (Mathf.Max(Mathf.Abs(above.x), Mathf.Abs(above.z)) > 190 || !Physics.Raycast(above, Vector3.down, out hit, 100) || hit.transform.tag != "terrain")
				hit = new RaycastHit();
		}
		// The shell is put 3 above the ground point and moving down at 20, so it lands there
		// within a second.
		shell.transform.position = hit.point + Vector3.up * 3;
		shell.velocity = Vector3.down * 20;
		Assert.True(RunUntil(() => shell == null, 1));
		// Measured in 3D from the ground hit to the turret's position.
		return Vector3.Distance(hit.point, turret.position);
	}

	[Fact]
	public void ACPUTurretFiresFasterAfterAShellShortOfItsTargetAndSlowerAfterOneTooFar()
	{
		StartGame();
		GameObject cpu = CPUs[0];
		CPUTurretBrain brain = (CPUTurretBrain)cpu.GetComponent(typeof(CPUTurretBrain));
		Rigidbody shell = NextShell(cpu);
		// Distance to the turret the CPU is aiming at; impacts at 0.9 and 1.1 of it make short and
		// long shots.
		float toTarget = Vector3.Distance(Faced(brain.turret).transform.position, cpu.transform.position);

		// short: faster by the missing share x dumbness (1.8 on Beginner) / 2
		float mv = shell.velocity.magnitude;
		float toImpact = LandsAt(shell, cpu.transform, toTarget * 0.9f);
		shell = NextShell(cpu);
		// A short landing at 0.9 of the range gives mv × (1 + 0.1 × 0.9), about 1.09 mv, where 0.9
		// is the Beginner dumbness of 1.8 halved.
		Assert.Equal(mv + mv * (1 - toImpact / toTarget) * 0.9f, shell.velocity.magnitude, 0.01);

		// too far: slower by the share too far x dumbness / 2
		mv = shell.velocity.magnitude;
		toImpact = LandsAt(shell, cpu.transform, toTarget * 1.1f);
		// At 1.1 of the range, 1 − 1/1.1 ≈ 0.0909, so the next shell leaves at about 0.918 mv.
		Assert.Equal(mv - mv * (1 - toTarget / toImpact) * 0.9f, NextShell(cpu).velocity.magnitude, 0.01);
	}

	[Fact]
	public void AnAsteroidTurnsAboutTheWorldsUpAtItsSpeedAndDirection()
	{
		Transform rock = null;
		StandIn.Build(() =>
		{
			GameObject go = new GameObject("Asteroid");
			go.transform.rotation = Quaternion.Euler(30, 10, 0);
			AsteroidRotate spin = go.AddComponent<AsteroidRotate>();
			spin.rotSpeed = 45;
			spin.rotDirection = -1;
			rock = go.transform;
		});
		Quaternion start = rock.rotation;
		StandIn.Run(1);
		// Speed 45 with direction −1 for one second is −45° about the world up, applied in front
		// of the starting rotation.
		Assert.True(Quaternion.Angle(Quaternion.Euler(0, -45, 0) * start, rock.rotation) < 0.01f);
	}

	[Fact]
	public void ADestructableObjectHitOrEnteredLeavesItsBurntSelfAndGoes()
	{
		GameObject palm = null, trigger = null, burnt = null;
		StandIn.Build(() =>
		{
			// Registered as a prefab, so the palms can spawn clones of it.
			burnt = StandIn.Prefab(new GameObject("BurntPalm"));
			palm = Palm("Palm", new Vector3(0, 0, 0), false, burnt.transform);
			trigger = Palm("PalmTrigger", new Vector3(20, 0, 0), true, burnt.transform);
			// One ball lands on the solid palm (a collision) and the other on the trigger palm (a
			// trigger entry), both from 10 up at 20 per second.
			Ball(new Vector3(0, 10, 0));
			Ball(new Vector3(20, 10, 0));
		});
		Assert.True(RunUntil(() => palm == null && trigger == null, 2));
		GameObject[] left = UnityEngine.Object.FindObjectsOfType(typeof(Transform)).Cast<Transform>()
			.Where(t => t.name == "BurntPalm(Clone)").Select(t => t.gameObject).ToArray();
		Assert.Equal(2, left.Length);
		// Each burnt clone takes the palm's position and its 30° turn about the up axis.
		Assert.Contains(left, b => b.transform.position == new Vector3(0, 0, 0) && b.transform.rotation == Quaternion.Euler(0, 30, 0));
		Assert.Contains(left, b => b.transform.position == new Vector3(20, 0, 0) && b.transform.rotation == Quaternion.Euler(0, 30, 0));
	}

	static GameObject Palm(string name, Vector3 at, bool isTrigger, Transform burnt)
	{
		GameObject go = new GameObject(name);
		go.transform.position = at;
		go.transform.rotation = Quaternion.Euler(0, 30, 0);
		go.AddComponent<BoxCollider>().isTrigger = isTrigger;
		go.AddComponent<DestructableObjects>().burntPalm = burnt;
		return go;
	}

	static void Ball(Vector3 at)
	{
		GameObject go = new GameObject("Ball");
		go.transform.position = at;
		go.AddComponent<SphereCollider>();
		go.AddComponent<Rigidbody>().velocity = Vector3.down * 20;
	}

	/// <summary>What a level's object receives of a neutral's shell (its message ApplyDamage).</summary>
	class DamageTaken : MonoBehaviour
	{
		public UnityScript.Lang.Array info;
		public void ApplyDamage(UnityScript.Lang.Array i) { info = i; }
	}

	[Fact]
	public void ANeutralsShellBlowsUpOnWhatItHitsPushesItAndTellsItTheShooterAndDamage()
	{
		NeutralsProjectileAI shot = null, stray = null;
		Transform shooter = null;
		Rigidbody crate = null;
		StandIn.Build(() =>
		{
			GameObject boom = StandIn.Prefab(new GameObject("Boom"));
			shooter = new GameObject("Neutral").transform;
			GameObject box = new GameObject("Crate");
			box.AddComponent<BoxCollider>().size = new Vector3(2, 2, 2);
			crate = box.AddComponent<Rigidbody>();
			crate.useGravity = false;
			box.AddComponent<DamageTaken>();
			// Fired from z = −10 along +z, it meets the 2-unit crate's near face at z = −1, where
			// the blast must appear.
			shot = Shell(new Vector3(0, 0, -10), boom.transform);
			stray = Shell(new Vector3(50, 0, -10), boom.transform);
			// The stray shell starts at x = 50 and misses everything; its 1 s life span must
			// remove it.
			stray.lifeSpan = 1;
		});
		// The shooter given here must come back as the first entry of the damage info.
		shot.TurretInfo(shooter);
		GameObject crateGO = crate.gameObject;
		Assert.True(RunUntil(() => GameObject.Find("Boom(Clone)") != null, 1));

		GameObject blast = GameObject.Find("Boom(Clone)");
		Assert.Equal(new Vector3(0, 0, -1), blast.transform.position);
		Assert.True(crate.velocity.z > 0, "the crate was not pushed along the shell's heading");
		UnityScript.Lang.Array info = ((DamageTaken)crateGO.GetComponent(typeof(DamageTaken))).info;
		Assert.NotNull(info);
		Assert.Same(shooter, info[0]);
		// A neutral's shell reports 50 damage.
		Assert.Equal(50, info[1]);
		StandIn.Step();
		Assert.True(shot == null);

		Assert.True(stray != null);
		StandIn.Run(1);
		Assert.True(stray == null);
	}

	static NeutralsProjectileAI Shell(Vector3 at, Transform explosion)
	{
		GameObject go = new GameObject("NeutralShell");
		go.transform.position = at;
		// No gravity, so the shell keeps its straight line at 100 per second.
		go.AddComponent<SphereCollider>().radius = 0.25f;
		Rigidbody rb = go.AddComponent<Rigidbody>();
		rb.useGravity = false;
		rb.velocity = Vector3.forward * 100;
		NeutralsProjectileAI ai = go.AddComponent<NeutralsProjectileAI>();
		ai.explosionEnemyPrefab = explosion;
		return ai;
	}
}
