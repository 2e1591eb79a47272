// The prefabs the scripts instantiate, built once and kept out of the scene (StandIn.Prefab).
using UnityEngine;
using static Scenes;

public static partial class Prefabs
{
	public static Transform[] PlayerTurrets = new Transform[0], EnemyTurrets = new Transform[0], BonusBunkers = new Transform[0];
	public static Rigidbody Shell, Missile, Bomb;
	public static Transform Explosion, ExplosionLandSea, BigExplosion, MuzzleBlast, Smoke, OnFire;
	public static Transform Bomber, BomberCommand, Dropship;

	/// <summary>The layer of the turrets: the CPU's line of sight (CPUTurretBrain.mask) sees through it, not through the terrain.</summary>
	public const int TurretLayer = 8;
	static bool built;

	/// <summary>Builds every prefab once.</summary>
	public static void Ensure()
	{
		if (built) return;
		built = true;
		StandIn.Build(() =>
		{
			// explosions and smoke
			MuzzleBlast = Blast("MuzzleBlast", 1, null);
			Explosion = Blast("Explosion", 3, "explosion");
			ExplosionLandSea = Blast("ExplosionLandSea", 3, "explosionDirt");
			BigExplosion = BigBlast();
			Smoke = Smoulder("Smoke", 10);
			OnFire = Smoulder("OnFire", 15);

			// projectiles
			Shell = Projectile("Shell");
			Missile = HomingMissile();
			Bomb = TheBomb();

			// the bomber and its command (LevelSetupLogic.bomberCommandGO)
			Bomber = TheBomber();
			GameObject command = Make("BomberCommand");
			Add<BomberCommandLogic>(command, b => b.bomber = Bomber);
			BomberCommand = Done(command);

			// turrets: pprefsWhichTurret picks the player's, as Game.TurretStringer names them
			string[] teams = { "Goodguys", "Reds", "Spacemen", "Tinmen" };
			PlayerTurrets = System.Array.ConvertAll(teams, t => Turret(t, false));
			EnemyTurrets = System.Array.ConvertAll(teams, t => Turret(t, true));

			// bonus bunkers in the order LevelSetupLogic spawns them: [0] health, [1] radar, [2] nuke, [3] shields, [4] missile, [5] megahealth
			BonusBunkers = new[]
			{
				Bunker("Health-bunker", "health"), Bunker("Radar-bunker", "radar"), Bunker("Nuke-bunker", "nuke"),
				Bunker("Shields-bunker", "shields"), Bunker("Missile-bunker", "missile"), Bunker("MegaHealth-bunker", "megahealth"),
			};

			Dropship = TheDropship();
		});
	}

	static Transform Done(GameObject root) { return StandIn.Prefab(root).transform; }

	/// <summary>A flash of fire: particles switched off by explodefader, gone after timeOut (ExplodeTimer), with its sound.</summary>
	static Transform Blast(string name, float timeOut, string sound)
	{
		GameObject go = Make(name);
		Add<ParticleEmitter>(go);
		if (sound != null) Add<AudioSource>(go, a => a.clip = Clip(sound));
		Add<ExplodeTimer>(go, e => e.timeOut = timeOut);
		Add<explodefader>(go);
		return Done(go);
	}

	/// <summary>The bomb's, bomber's and dropship's blast: a shock ring that grows and fades (Expando) throwing debris.</summary>
	static Transform BigBlast()
	{
		GameObject go = Make("BigExplosion");
		Add<MeshRenderer>(go);
		Add<AudioSource>(go, a => a.clip = Clip("bigExplosion"));
		GameObject debris = Make("debris", "Untagged", go.transform);
		Add<ParticleEmitter>(debris, p => p.emit = false);
		Add<ExplodeTimer>(go, e => e.timeOut = 5);
		Add<Expando>(go, e => { e.debris = debris.transform; e.explosionRadius = 8; e.expansionSpeed = 16; e.fadeStartSize = 5; e.fadeRate = 2; });
		return Done(go);
	}

	static Transform Smoulder(string name, float burnOut)
	{
		GameObject go = Make(name);
		Add<ParticleEmitter>(go);
		Add<FadeOutSmoke>(go, f => f.burnOutDelay = burnOut);
		return Done(go);
	}

	/// <summary>The shell both turret kinds fire; camPos is where the camera rides behind it.</summary>
	static Rigidbody Projectile(string name)
	{
		GameObject go = Make(name);
		Rigidbody rb = Add<Rigidbody>(go);
		Add<SphereCollider>(go, c => c.radius = 0.25f);
		GameObject camPos = Make("camPos", "Untagged", go.transform, new Vector3(0, 2, -8));
		Add<GenericProjectileLogic>(go, p =>
		{
			p.explosionDirectHit = Explosion;
			p.explosionLandSea = ExplosionLandSea;
			p.camPos = camPos.transform;
		});
		StandIn.Prefab(go);
		return rb;
	}

	static Rigidbody HomingMissile()
	{
		GameObject go = Make("HomingMissile");
		Add<NetworkView>(go);
		// light and with a strong drag, so that its flight follows the thrust HomingMissileLogic steers
		Rigidbody rb = Add<Rigidbody>(go, r => { r.mass = 0.1f; r.drag = 40; });
		Add<SphereCollider>(go, c => c.radius = 0.3f);
		ParticleEmitter trail = Add<ParticleEmitter>(go);
		GameObject camPos = Make("camPos", "Untagged", go.transform, new Vector3(0, 2, -8));
		Add<HomingMissileLogic>(go, m =>
		{
			m.explosionDirectHit = Explosion;
			m.explosionLandSea = ExplosionLandSea;
			m.camPos = camPos.transform;
			m.smoke = trail;
		});
		StandIn.Prefab(go);
		return rb;
	}

	/// <summary>The bomber's bomb: it falls without a collider for a second (BombLogic.AttachCollider adds one).</summary>
	static Rigidbody TheBomb()
	{
		GameObject go = Make("Bomb");
		Rigidbody rb = Add<Rigidbody>(go);
		Add<AudioSource>(go, a => a.clip = Clip("bombWhistle"));
		Add<BombLogic>(go, b => b.explosionBombPrefab = BigExplosion);
		StandIn.Prefab(go);
		return rb;
	}

	/// <summary>Flies straight on from a bomberWP, grows in, drops its bomb from dropPoint over the terrain, shrinks out.</summary>
	static Transform TheBomber()
	{
		GameObject go = Make("Bomber", "Bomber");
		Add<NetworkView>(go);
		Add<AudioSource>(go, a => a.clip = Clip("bomberEngines"));
		GameObject body = Make("body", "Untagged", go.transform);
		body.transform.localScale = Vector3.zero;
		Add<BoxCollider>(body, c => c.size = new Vector3(16, 3, 12));
		GameObject doors = Make("bombDoors", "Untagged", body.transform, new Vector3(0, -1.5f, 0));
		Add<Animation>(doors, a => a.clipName = "bombDoorsOpen");
		GameObject drop = Make("dropPoint", "Untagged", go.transform, new Vector3(0, -4, 0));
		Add<NetworkView>(drop);
		BomberLogic brain = Add<BomberLogic>(go, b =>
		{
			b.bombDoors = doors.transform;
			b.bomberBody = body.transform;
			b.dropPoint = drop.transform;
			b.growDelay = 1;
			b.shrinkDelay = 20;
			b.fadeSpeed = 0.5f;
			b.localObjScale = 1;
		});
		brain.bombardier = Add<Bombardier>(drop, b => { b.bomb = Bomb; b.bomberBrain = brain; });
		Add<BomberPropulsion>(go, p => p.movementSpeed = 20);
		Add<BomberDamageControl>(go, d => { d.explosion = BigExplosion; d.brains = brain; });
		return Done(go);
	}

	/// <summary>A turret: the base (root, its collider) turns the "turret" head, which pitches the "barrel" whose "muzzle"
	/// fires; "lookOut" is the CPU's line of sight, "camPoint" the player's camera, "label" the name and armour over it.</summary>
	static Transform Turret(string team, bool cpu)
	{
		GameObject root = Make((cpu ? "CPU_" : "Player_") + team, cpu ? "CPU" : "Player");
		Add<NetworkView>(root);
		BoxCollider box = Add<BoxCollider>(root, c => { c.center = new Vector3(0, 1.25f, 0); c.size = new Vector3(4, 2.5f, 4); });
		MeshRenderer baseTex = Add<MeshRenderer>(root);
		GameObject turret = Make("turret", cpu ? "CPU_element" : "Player_element", root.transform, new Vector3(0, 2, 0));
		MeshRenderer turretTex = Add<MeshRenderer>(turret);
		GameObject barrel = Make("barrel", "Untagged", turret.transform, new Vector3(0, 0.5f, 0));
		MeshRenderer barrelTex = Add<MeshRenderer>(barrel);
		GameObject muzzle = Make("muzzle", "Untagged", barrel.transform, new Vector3(0, 0, 3));
		Add<NetworkView>(muzzle);
		Add<AudioSource>(muzzle, a => a.clip = Clip("turretFire"));
		GameObject label = Make("label", "Untagged", root.transform);
		Add<GUIText>(label);
		foreach (GameObject g in new[] { root, turret, barrel, muzzle }) g.layer = TurretLayer;
		foreach (GameObject g in new[] { turret, barrel }) Add<NetworkView>(g, v => v.observed = g.transform);

		if (cpu)
		{
			CPUDamageControl armour = Add<CPUDamageControl>(root, d =>
			{
				d.smoke = Smoke;
				d.onFire = OnFire;
				d.firePt = turret.transform;
				d.turretDamage = Texs(team + "_clean", team + "_damaged", team + "_burnt");
				d.turretDamageSnow = Texs(team + "_snow_clean", team + "_snow_damaged", team + "_snow_burnt");
				d.baseTex = baseTex;
				d.turretTex = turretTex;
				d.barrelTex = barrelTex;
			});
			GameObject lookOut = Make("lookOut", "Untagged", turret.transform, new Vector3(0, 0.5f, 0));
			CPUFireControl gunner = Add<CPUFireControl>(muzzle, f =>
			{
				f.projectile = Shell;
				f.guidedMissile = Missile;
				f.muzzleBlast = MuzzleBlast;
				f.ignoreMe = new Collider[] { box };
			});
			CPUTurretBrain brain = Add<CPUTurretBrain>(root, b =>
			{
				b.turret = turret.transform;
				b.barrel = barrel.transform;
				b.shootfrom = muzzle.transform;
				b.targetingPt = turret.transform;
				b.lookOut = lookOut.transform;
				b.armourer = armour;
				b.gunner = gunner;
				b.mask = ~(1 << TurretLayer);
				b.maxPitchAngle = 70;
			});
			gunner.brains = brain;
			Add<InGameTextSetup>(label, t => t.cpuArmourer = armour);
		}
		else
		{
			PlayerDamageControl armour = Add<PlayerDamageControl>(root, d => d.smoke = Smoke);
			GameObject camPoint = Make("camPoint", "Untagged", barrel.transform, new Vector3(0, 2, -2));
			PlayerFireControl gunner = Add<PlayerFireControl>(muzzle, f =>
			{
				f.projectile = Shell;
				f.guidedMissile = Missile;
				f.muzzleBlast = MuzzleBlast;
				f.ignoreMe = new Collider[] { box };
				f.projectileFollower = Tex("projFollower");
				f.projectileFollowerWht = Tex("projFollowerWht");
				f.projectileFollowerMB = Tex("projFollowerMB");
			});
			PlayerMainLogic brain = Add<PlayerMainLogic>(root, b =>
			{
				b.turret = turret.transform;
				b.barrel = barrel.transform;
				b.camPoint = camPoint.transform;
				b.gunner = gunner;
				b.armourer = armour;
				b.armourIcons = Texs("armour100", "armour75", "armour50", "armour25");
				b.smudgeScreens = Texs("smudge1", "smudge2", "smudge3");
			});
			gunner.brains = brain;
			Add<InGameTextSetup>(label, t => { t.playerTurretTxt = true; t.armourer = armour; t.turretsRealName = team; });
		}
		return Done(root);
	}

	/// <summary>A bonus bunker, tagged by its kind; the radar bunker's dish turns and takes the hits for it.</summary>
	static Transform Bunker(string tag, string type)
	{
		GameObject go = Make(tag, tag);
		Add<NetworkView>(go);
		Add<BoxCollider>(go, c => { c.center = new Vector3(0, 1.5f, 0); c.size = new Vector3(5, 3, 5); });
		BonusBunkerLogic brain = Add<BonusBunkerLogic>(go, b => b.bunkerType = type);
		if (type == "radar")
		{
			GameObject dish = Make("radarDish", "Untagged", go.transform, new Vector3(0, 4, 0));
			Add<BoxCollider>(dish, c => c.size = new Vector3(3, 2, 3));
			Add<radarDish>(dish, r => r.rotSpeed = 45);
			Add<DestroyBunker>(dish, d => d.brain = brain);
		}
		return Done(go);
	}

	/// <summary>Brings a new CPU turret (one of cpuPrefab1-4) down in its energy "Sphere".</summary>
	static Transform TheDropship()
	{
		GameObject go = Make("Dropship", "dropship");
		Add<NetworkView>(go);
		Add<AudioSource>(go, a => a.clip = Clip("dropshipEngines"));
		Add<BoxCollider>(go, c => { c.center = new Vector3(0, 2, 0); c.size = new Vector3(12, 4, 12); });
		GameObject sphere = Make("Sphere", "Untagged", go.transform, new Vector3(0, -1, 0));
		DropShipSphereLogic sphereBrain = Add<DropShipSphereLogic>(sphere);
		DropShipLogic brain = Add<DropShipLogic>(go, d =>
		{
			d.cpuPrefab1 = EnemyTurrets[0];
			d.cpuPrefab2 = EnemyTurrets[1];
			d.cpuPrefab3 = EnemyTurrets[2];
			d.cpuPrefab4 = EnemyTurrets[3];
			d.energySphereBrain = sphereBrain;
		});
		Add<DropshipDamageControl>(go, d => { d.explosion = BigExplosion; d.brains = brain; });
		return Done(go);
	}
}
