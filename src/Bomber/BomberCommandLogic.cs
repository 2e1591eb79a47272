/*
 * Schedules bomber sorties. Awake collects the waypoints tagged bomberWP and picks 1 to 5 sorties.
 * Start waits an initial delay and then calls PlanNewBomberMission(1), which sets a random
 * countdown and starts SendBomberCountDown. When the countdown runs out, that coroutine
 * network-spawns one bomber at a random waypoint, uses up one sortie and sets the bomber icon.
 * BomberLogic.DestroyThisBomberNow calls PlanNewBomberMission(2), so the cycle repeats until no
 * sorties remain.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BomberCommandLogic : MonoBehaviour
{
    public Transform bomber;

    private bool bomberSentOnMission;

    private float bomberTimer;

    private bool runBomberTimer;

    private int totalBomberSorties;

    public GameObject[] startPositions;

    // Methods
    public BomberCommandLogic()
    {
        this.bomberSentOnMission = false;
        this.runBomberTimer = false;
    }

    public void Awake()
    {
        this.startPositions = GameObject.FindGameObjectsWithTag("bomberWP");
        // The integer overload excludes its upper bound, so this gives 1 to 5 sorties.
        this.totalBomberSorties = UnityEngine.Random.Range(1, 6);
    }

    public IEnumerator Start()
    {
        if (this.totalBomberSorties > 0)
        {
            // Difficulty 1 waits 95 seconds before the first mission; every other difficulty waits
            // 25.
            if (Game.inst.pprefsGameDifficulty == 1)
            {
                this.bomberTimer = 95f;
            }
            else
            {
                this.bomberTimer = 25f;
            }
            this.bomberSentOnMission = false;
            Game.inst.bomberLaunched = false;
            this.runBomberTimer = true;
            yield return new WaitForSeconds(this.bomberTimer);
            this.PlanNewBomberMission(1);
        }
    }

    public void PlanNewBomberMission(int mode)
    {
        this.bomberSentOnMission = false;
        switch (mode)
        {
            case 1:
                {
                    // Integer ranges exclude the upper bound: 5 to 14 seconds for mode 1 and 16 to
                    // 49 for mode 2. Any other mode keeps the old timer, which after an expiry is
                    // 0 or less, so the bomber launches on the next frame.
                    this.bomberTimer = UnityEngine.Random.Range(5, 15);
                    break;
                }
            case 2:
                {
                    this.bomberTimer = UnityEngine.Random.Range(16, 50);
                    break;
                }
        }
        this.runBomberTimer = true;
        // Each call starts a new countdown; clearing bomberSentOnMission above allows it to launch
        // again.
        this.StartCoroutine_Auto(this.SendBomberCountDown());
    }

    public IEnumerator SendBomberCountDown()
    {
        if (this.totalBomberSorties > 0)
        {
            // Ends once the timer expires or when beginPlay is false; in the second case nothing
            // is launched and this class does not restart the countdown.
            while (this.runBomberTimer && Game.inst.beginPlay)
            {
                yield return null;
                this.bomberTimer -= Time.deltaTime;
                if (this.bomberTimer <= 0f)
                {
                    // Ensures one launch per countdown.
                    if (!this.bomberSentOnMission)
                    {
                        this.bomberSentOnMission = true;
                        Transform direction = this.PickDirection();
                        // Network.Instantiate in group 0 creates the bomber on every connected
                        // peer.
                        Transform newBomber = (Transform)Network.Instantiate(this.bomber, direction.position, direction.rotation, 0);
                        newBomber.name = "mrBomber";
                        this.totalBomberSorties = this.totalBomberSorties - 1;
                        Game.inst.SetIcon("bomber");
                    }
                    this.runBomberTimer = false;
                }
            }
        }
    }

    public Transform PickDirection()
    {
        // Needs at least one bomberWP object; with an empty array, index 0 does not exist.
        return this.startPositions[RuntimeServices.NormalizeArrayIndex(this.startPositions, UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(this.startPositions)))].transform;
    }

    public void Main()
    {
    }
}
