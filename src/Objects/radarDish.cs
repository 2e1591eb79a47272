/*
 * Each frame, spins the object around its up axis at rotSpeed degrees per second, which is 1 by
 * default.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class radarDish : MonoBehaviour
{
    public float rotSpeed;

    // Methods
    public radarDish()
    {
        this.rotSpeed = 1f;
    }

    public void Update()
    {
        this.transform.Rotate(Vector3.up * Time.deltaTime * this.rotSpeed);
    }

    public void Main()
    {
    }
}
