/*
 * Places a spawn waypoint on the ground. In the editor, OnDrawGizmos shows an icon by waypoint
 * kind and the Update WP Position menu item drops the waypoint to yPos above whatever lies below.
 * At spawn time GenerateWaypointPosition either scatters it onto nearby terrain or drops it
 * straight down, then sets its tilt and a random yaw. The raycast result is kept in the hit field,
 * which the rotation step reads after the position step fills it.
 */
using System;
using UnityEngine;

[Serializable]
public class WPSetup : MonoBehaviour
{
    public static UnityScript.Lang.Array waypoints = new UnityScript.Lang.Array();
    public static UnityScript.Lang.Array pConnected = new UnityScript.Lang.Array();

    public WPSetup()
    {
        this.icon = "s3.png";
        this.yPos = 10f;
        this.connected = new UnityScript.Lang.Array();
        this.mask = -1;
        this.randomiseAroundCenter = false;
        this.randomOffset = 3f;
        this.isTurretWP = true;
    }

    [ContextMenu("Update WP Position")]
    public void UpdateWaypoints()
    {
        this.PositionWaypoint();
    }

    public void OnDrawGizmos()
    {
        if (!this.randomiseAroundCenter)
        {
            if (this.isTurretWP)
            {
                this.icon = "nonRandomPos.png";
            }
            else
            {
                this.icon = "nonRandomBonusPos.png";
            }
        }
        else if (this.isTurretWP)
        {
            this.icon = "randomPos.png";
        }
        else
        {
            this.icon = "randomBonusPos.png";
        }
        Gizmos.DrawIcon(this.transform.localPosition, this.icon);
    }

    public void PositionWaypoint()
    {
        // The ray has no length limit or layer mask, and when it hits nothing the waypoint stays
        // where it is.
        if (Physics.Raycast(this.transform.position, Vector3.down, out this.hit))
        {
            this.transform.position = new Vector3(this.hit.point.x, this.hit.point.y + this.yPos, this.hit.point.z);
        }
    }

    public void GenerateWaypointPosition()
    {
        if (this.randomiseAroundCenter)
        {
            this.transform.position = this.RandomPlayerPlacement(this.transform.position);
            // Turret waypoints stay upright; bonus waypoints tilt to the ground normal from the
            // last successful raycast.
            if (this.isTurretWP)
            {
                this.transform.localRotation = Quaternion.identity;
            }
            else
            {
                this.transform.localRotation = Quaternion.FromToRotation(Vector3.up, this.hit.normal);
            }
            // Only the y angle is replaced, so any tilt set above is kept.
            float heading = this.RandomHeading();
            Vector3 localEulerAngles = this.transform.localEulerAngles;
            localEulerAngles.y = heading;
            this.transform.localEulerAngles = localEulerAngles;
        }
        else if (Physics.Raycast(this.transform.position, Vector3.down, out this.hit))
        {
            this.transform.position = new Vector3(this.hit.point.x, this.hit.point.y + this.yPos, this.hit.point.z);
            if (this.isTurretWP)
            {
                this.transform.localRotation = Quaternion.identity;
            }
            else
            {
                this.transform.localRotation = Quaternion.FromToRotation(Vector3.up, this.hit.normal);
            }
            float heading = this.RandomHeading();
            Vector3 localAngles = this.transform.localEulerAngles;
            localAngles.y = heading;
            this.transform.localEulerAngles = localAngles;
        }
    }

    public Vector3 RandomPlayerPlacement(Vector3 zone)
    {
        string str = " ";
        float offsetX = 0f;
        float offsetZ = 0f;
        Vector3 probe = new Vector3();
        int tries = 0;
        // At most 101 probes are tried, each offset by up to randomOffset on x and z from zone;
        // with randomOffset 3 a probe lands anywhere in a 6 by 6 square. The ray reaches 2 × yPos
        // down, 20 by default, and only a collider tagged exactly terrain ends the search.
        while ((str != "terrain") && (tries <= 100))
        {
            probe = zone;
            tries++;
            if (this.randomOffset > 0f)
            {
                offsetX = UnityEngine.Random.Range(this.randomOffset * -1f, this.randomOffset);
                offsetZ = UnityEngine.Random.Range(this.randomOffset * -1f, this.randomOffset);
            }
            probe.x += offsetX;
            probe.z += offsetZ;
            if (Physics.Raycast(probe, Vector3.down, out this.hit, this.yPos * 2f))
            {
                str = this.hit.collider.tag;
            }
        }
        // If no probe found terrain the original position is returned unchanged.
        if (str != "terrain")
        {
            return zone;
        }
        return new Vector3(this.hit.point.x, this.hit.point.y + this.yPos, this.hit.point.z);
    }

    public float RandomHeading()
    {
        // The integer overload returns whole degrees from 0 to 359.
        return UnityEngine.Random.Range(0, 360);
    }

    public void Main()
    {
    }

    public string icon;
    public float yPos;
    public UnityScript.Lang.Array connected;
    public LayerMask mask;
    public bool randomiseAroundCenter;
    public float randomOffset;
    public bool isTurretWP;
    private RaycastHit hit;
}
