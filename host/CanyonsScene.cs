// The scene 02Canyons: the level the game plays.
using UnityEngine;

public static partial class Scenes
{
	static void RegisterCanyons()
	{
		StandIn.RegisterScene("02Canyons", BuildCanyons);
	}

	/// <summary>A 400 x 20 x 400 field with its top at y=0; the waypoints above it drop onto it (WPSetup); the camera looks
	/// over it from the south until the player's turret takes it.</summary>
	static void BuildCanyons()
	{
		Prefabs.Ensure();

		GameObject terrain = Make("Terrain", "terrain", null, new Vector3(0, -10, 0));
		Add<MeshFilter>(terrain, m => m.mesh = m.sharedMesh = Mesh("CanyonsTerrain", new Vector3(400, 20, 400)));
		Add<MeshRenderer>(terrain);
		Add<MeshCollider>(terrain);
		Add<TerrainLogic>(terrain, t => { t.holeDepth = 2; t.holeDiameter = 6; });

		// turret spots on an outer ring, bonus spots on an inner one: enough for every slot and bunker of an Uber game
		for (int i = 0; i < 12; i++)
		{
			Waypoint("turretWP" + (i + 1), "turretWP", Ring(160, 30 * i + 15), true);
		}
		for (int i = 0; i < 16; i++)
		{
			Waypoint("bonusWP" + (i + 1), "bonusWP", Ring(90, 22.5f * i), false);
		}
		// the bombers and dropships come in from the edges, heading for the middle
		for (int i = 0; i < 4; i++)
		{
			Vector3 at = Ring(190, 90 * i) + new Vector3(0, 60, 0);
			Make("bomberWP" + (i + 1), "bomberWP", null, at).transform.rotation = Quaternion.LookRotation(new Vector3(-at.x, 0, -at.z));
		}

		GameObject overview = Make("OverviewCam", "Untagged", null, new Vector3(0, 60, -60));
		overview.transform.LookAt(Vector3.zero);

		GameObject side = Make("SideCamera", "Untagged", null, new Vector3(260, 60, 0));
		side.transform.LookAt(Vector3.zero);
		Camera sideCam = Add<Camera>(side, c => c.enabled = false);
		SideCameraLogic sideLogic = Add<SideCameraLogic>(side);

		GameObject cam = Make("Main Camera", "MainCamera", null, new Vector3(0, 90, -260));
		cam.transform.LookAt(Vector3.zero);
		Add<Camera>(cam);
		MainPanoCameraLogic camBrain = Add<MainPanoCameraLogic>(cam, m =>
		{
			m.sideCam = sideCam;
			m.sideCamLogic = sideLogic;
			m.overviewCam = overview.transform;
			m.startPos = cam.transform;
		});
		Add<MotionBlur>(cam);
		Add<GlowEffect>(cam);
		Add<CameraControl>(cam);
		Add<TellNullsToFollow>(cam);

		// the shell marker and the damage smudge: GUITextures, placed in viewport coordinates
		GameObject follower = Make("projFollower", "projFollower", null, new Vector3(0.5f, 0.5f, 1));
		Add<GUITexture>(follower, t => t.texture = Tex("projFollower"));
		Add<ProjectileFollower>(follower);
		GameObject smudge = Make("cameraSmudge", "cameraSmudge", null, new Vector3(0.5f, 0.5f, 0));
		Add<GUITexture>(smudge, t => { t.texture = Tex("smudge1"); t.enabled = false; });

		Make("ptInSpace", "ptInSpace", null, new Vector3(0, 150, 0));

		Add<LevelSetupLogic>(Make("LevelSetup"), l =>
		{
			l.lvlName = "Canyons";
			l.bomberCommandGO = Prefabs.BomberCommand;
			l.camBrain = camBrain;
		});
		Add<DropShipCommandLogic>(Make("DropShipCommand"), d => d.dropship = Prefabs.Dropship);
	}

	static Vector3 Ring(float radius, float degrees)
	{
		float a = degrees * Mathf.Deg2Rad;
		return new Vector3(radius * Mathf.Sin(a), 0, radius * Mathf.Cos(a));
	}

	/// <summary>A spot 30 above the ground; WPSetup drops it to 1 above it (yPos), and the turret or bunker goes
	/// turretPlacementDepth (1) lower, onto the ground.</summary>
	static void Waypoint(string name, string tag, Vector3 at, bool turretWP)
	{
		Add<WPSetup>(Make(name, tag, null, at + new Vector3(0, 30, 0)), w => { w.yPos = 1; w.isTurretWP = turretWP; });
	}
}
