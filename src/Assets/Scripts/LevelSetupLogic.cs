/*
 * Builds a networked level. Awake registers this component and its level name with the shared Game
 * instance and sets the water; LoadUpWPs collects the tagged turret and bonus waypoints, which
 * PickASpot hands out at random and removes so none is used twice. SetUpLevel starts the bonus
 * bunker spawns, the turret methods spawn through Network.Instantiate, SetUpWind turns difficulty
 * into wind, and Start locks the cursor, builds the player list and starts audio after timed
 * waits.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LevelSetupLogic : MonoBehaviour
{
    public LevelSetupLogic()
    {
        this.turretPlacementDepth = 1f;
        this.maxWindAllowed = 0x10;
    }

    /// <summary>
    /// Places amt copies of t at bonus waypoints. The spot is reserved before the one-frame wait,
    /// so several Spawner coroutines running together never take the same waypoint; each clone sits
    /// turretPlacementDepth below its spot and gets a suffix, so i = 0 gives _00 and i = 12 gives
    /// _012.
    /// </summary>
    private IEnumerator Spawner(Transform t, int amt)
    {
        for (int i = 0; i < amt; i++)
        {
            Transform spot = this.PickASpot(1);
            yield return null;
            this.bunkerClone = (Transform) Network.Instantiate(t, new Vector3(spot.position.x, spot.position.y - this.turretPlacementDepth, spot.position.z), Quaternion.identity, 0);
            this.bunkerClone.name = this.bunkerClone.name + ("_0" + i.ToString());
        }
    }

    public void Awake()
    {
        if (this.prettyOceanWater)
        {
            if (Game.inst.pbsPrettyWater)
            {
                this.prettyOceanWater.SetActiveRecursively(true);
            }
            else
            {
                this.prettyOceanWater.SetActiveRecursively(false);
            }
        }
        // The level name stored here is the value InGameTextSetup reads to choose its text colour.
        Game.inst.levelBrain = this;
        Game.inst.scoreAndStats["level"] = this.lvlName;
    }

    public IEnumerator LevelBoot()
    {
        // Only when isClaytons is set: after 60 seconds the connection is dropped and endGame
        // cleared.
        if (Game.inst.isClaytons)
        {
            yield return new WaitForSeconds(60f);
            Network.Disconnect();
            Game.inst.endGame = false;
        }
    }

    public void LoadUpWPs()
    {
        // Must run before any PickASpot or spawn call; both arrays are replaced outright, so
        // waypoints set in the inspector are discarded.
        this.placementWPs = UnityEngine.GameObject.FindGameObjectsWithTag("turretWP");
        this.bonusWPs = UnityEngine.GameObject.FindGameObjectsWithTag("bonusWP");
    }

    public void Main()
    {
    }

    /// <summary>
    /// Mode 0 takes a random turret waypoint and counts it in slotsUsed, mode 1 takes a random
    /// bonus waypoint without counting it, and any other value is an index into the turret
    /// waypoints, so mode 2 takes the third. The waypoint is moved by GenerateWaypointPosition
    /// before its transform is returned, then removed, so the chosen array must not be empty.
    /// </summary>
    public Transform PickASpot(int mode)
    {
        Transform transform = null;
        if (mode == 0)
        {
            int index = UnityEngine.Random.Range(0, this.placementWPs.Length);
            this.wpSetup = (WPSetup) this.placementWPs[index].GetComponent(typeof(WPSetup));
            this.wpSetup.GenerateWaypointPosition();
            transform = this.placementWPs[index].transform;
            UnityScript.Lang.Array array = this.placementWPs;
            array.RemoveAt(index);
            this.placementWPs = (GameObject[]) array.ToBuiltin(typeof(GameObject));
            Game.inst.slotsUsed++;
            return transform;
        }
        if (mode == 1)
        {
            int index = UnityEngine.Random.Range(0, this.bonusWPs.Length);
            this.wpSetup = (WPSetup) this.bonusWPs[index].GetComponent(typeof(WPSetup));
            this.wpSetup.GenerateWaypointPosition();
            transform = this.bonusWPs[index].transform;
            UnityScript.Lang.Array array = this.bonusWPs;
            array.RemoveAt(index);
            this.bonusWPs = (GameObject[]) array.ToBuiltin(typeof(GameObject));
            return transform;
        }
        this.wpSetup = (WPSetup) this.placementWPs[mode].GetComponent(typeof(WPSetup));
        this.wpSetup.GenerateWaypointPosition();
        transform = this.placementWPs[mode].transform;
        UnityScript.Lang.Array array3 = this.placementWPs;
        array3.RemoveAt(mode);
        this.placementWPs = (GameObject[]) array3.ToBuiltin(typeof(GameObject));
        Game.inst.slotsUsed++;
        return transform;
    }

    public void SetUpLevel()
    {
        // Difficulty 1 alone gets the bomber command object, created locally rather than over the
        // network.
        if ((Game.inst.pprefsGameDifficulty == 1) && this.bomberCommandGO)
        {
            UnityEngine.Object.Instantiate(this.bomberCommandGO, Vector3.zero, Quaternion.identity);
        }
        this.StartCoroutine(this.SpawnBonusBunkers(1));
    }

    public IEnumerator SpawnBonusBunkers(int mode)
    {
        if (mode == 1)
        {
            // Only the server sets the start counts; clients, and difficulties outside 0 to 4,
            // keep whatever counts the Game instance already holds.
            if (Network.isServer)
            {
                switch (Game.inst.pprefsGameDifficulty)
                {
                    case 0:
                        Game.inst.numOfHealthAtStart = 2;
                        Game.inst.numOfNukesAtStart = 2;
                        Game.inst.numOfMissilesAtStart = 1;
                        Game.inst.numOfMegaHealthsAtStart = 1;
                        Game.inst.numOfShieldsAtStart = 1;
                        break;

                    case 1:
                        Game.inst.numOfHealthAtStart = 2;
                        Game.inst.numOfNukesAtStart = 2;
                        Game.inst.numOfMissilesAtStart = 1;
                        Game.inst.numOfMegaHealthsAtStart = 1;
                        Game.inst.numOfShieldsAtStart = 1;
                        break;

                    case 2:
                        Game.inst.numOfHealthAtStart = 3;
                        Game.inst.numOfNukesAtStart = 3;
                        Game.inst.numOfMissilesAtStart = 1;
                        Game.inst.numOfMegaHealthsAtStart = 1;
                        Game.inst.numOfShieldsAtStart = 1;
                        break;

                    case 3:
                        Game.inst.numOfHealthAtStart = 3;
                        Game.inst.numOfNukesAtStart = 3;
                        Game.inst.numOfMissilesAtStart = 2;
                        Game.inst.numOfMegaHealthsAtStart = 1;
                        Game.inst.numOfShieldsAtStart = 2;
                        break;

                    case 4:
                        Game.inst.numOfHealthAtStart = 4;
                        Game.inst.numOfNukesAtStart = 4;
                        Game.inst.numOfMissilesAtStart = 3;
                        Game.inst.numOfMegaHealthsAtStart = 1;
                        Game.inst.numOfShieldsAtStart = 3;
                        break;
                }
            }
            // Prefab 1 is left for mode 2. The five coroutines run side by side; at difficulty 4
            // they need 4 + 4 + 3 + 3 + 1 = 15 bonus waypoints.
            this.StartCoroutine(this.Spawner(Game.inst.bonusBunkers[0], Game.inst.numOfHealthAtStart));
            this.StartCoroutine(this.Spawner(Game.inst.bonusBunkers[2], Game.inst.numOfNukesAtStart));
            this.StartCoroutine(this.Spawner(Game.inst.bonusBunkers[3], Game.inst.numOfShieldsAtStart));
            this.StartCoroutine(this.Spawner(Game.inst.bonusBunkers[4], Game.inst.numOfMissilesAtStart));
            this.StartCoroutine(this.Spawner(Game.inst.bonusBunkers[5], Game.inst.numOfMegaHealthsAtStart));
        }
        else if (mode == 2)
        {
            // Mode 2 places a single bunker of prefab 1 at one bonus waypoint.
            Transform spot = this.PickASpot(1);
            Transform bunker = Game.inst.bonusBunkers[1];
            yield return null;
            this.bunkerClone = (Transform) Network.Instantiate(bunker, new Vector3(spot.position.x, spot.position.y - this.turretPlacementDepth, spot.position.z), Quaternion.identity, 0);
        }
    }

    public void SpawnClientTurret(Vector3 spot, int groupID)
    {
        // Takes a bare position, so unlike SpawnPlayerTurret the turret gets the identity
        // rotation.
        this.playerClone = (Transform) Network.Instantiate(Game.inst.playerTurrets[Game.inst.pprefsWhichTurret], new Vector3(spot.x, spot.y - this.turretPlacementDepth, spot.z), Quaternion.identity, groupID);
    }

    public void SpawnCPUTurrets()
    {
        int numCPUsSpawn = Game.inst.numCPUsSpawn;
        for (int i = 1; i <= numCPUsSpawn; i++)
        {
            Transform transform = this.PickASpot(0);
            // Each CPU gets a random enemy prefab and a turret waypoint's rotation; names run
            // CPU01, CPU02 and so on, so the tenth is CPU010.
            this.cpuClone = (Transform) Network.Instantiate(Game.inst.enemyTurrets[UnityEngine.Random.Range(0, Game.inst.enemyTurrets.Length)], new Vector3(transform.position.x, transform.position.y - this.turretPlacementDepth, transform.position.z), transform.rotation, 0);
            this.cpuClone.name = "CPU0" + i;
        }
    }

    public void SpawnPlayerTurret(Transform t, int groupID)
    {
        this.playerClone = (Transform) Network.Instantiate(Game.inst.playerTurrets[Game.inst.pprefsWhichTurret], new Vector3(t.position.x, t.position.y - this.turretPlacementDepth, t.position.z), t.rotation, groupID);
    }

    public IEnumerator Start()
    {
        yield return new WaitForSeconds(Game.inst.times[0]);
        if (Application.platform != RuntimePlatform.OSXEditor)
        {
            Screen.showCursor = false;
            Screen.lockCursor = true;
        }
        yield return new WaitForSeconds(5f);
        Game.inst.StartCoroutine(Game.inst.buildPlayerList());
        SoundManager.instSM.PlayGameAudio();
    }

    public Vector3 SetUpWind()
    {
        // Difficulty 0 and 1 mean no wind.
        if (Game.inst.pprefsGameDifficulty <= 1)
        {
            Game.inst.isWind = false;
            return Vector3.zero;
        }
        float windX = 0f;
        float windZ = 0f;
        float windStrength = 0f;
        int pprefsGameDifficulty = Game.inst.pprefsGameDifficulty;
        switch (pprefsGameDifficulty)
        {
            case 2:
                windStrength = this.maxWindAllowed * 0.2f;
                break;

            case 3:
                windStrength = this.maxWindAllowed * 0.3f;
                break;

            case 4:
                windStrength = this.maxWindAllowed * 0.4f;
                break;
        }
        // With the default maxWindAllowed of 16, difficulty 2 gives 3.2 × 0.003 = 0.0096 on each
        // axis, 3 gives 0.0144 and 4 gives 0.0192; a higher difficulty gives zero but still sets
        // isWind.
        windX = windStrength * 0.003f;
        windZ = windStrength * 0.003f;
        // The integer Random.Range excludes its upper bound, so each roll is 1 to 9: x turns
        // negative on 1 to 5 (five in nine) and z on 6 to 9 (four in nine). Both axes keep the
        // same size, so the wind always blows along a diagonal.
        int xRoll = UnityEngine.Random.Range(1, 10);
        int zRoll = UnityEngine.Random.Range(1, 10);
        if (xRoll <= 5)
        {
            windX = Mathf.Abs(windX) * -1f;
        }
        if (zRoll > 5)
        {
            windZ = Mathf.Abs(windZ) * -1f;
        }
        Game.inst.isWind = true;
        return new Vector3(windX, 0f, windZ);
    }

    public Transform bomberCommandGO;
    public MainPanoCameraLogic camBrain;
    public string lvlName;
    public int maxWindAllowed;
    public GameObject prettyOceanWater;
    private Transform playerClone;
    private Transform cpuClone;
    private Transform bunkerClone;
    public GameObject[] placementWPs;
    public GameObject[] bonusWPs;
    public float turretPlacementDepth;
    private WPSetup wpSetup;
}
