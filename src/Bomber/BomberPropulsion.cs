/*
 * Each frame, moves the object along its local forward axis at movementSpeed units per second.
 */
using Boo.Lang;
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class BomberPropulsion : MonoBehaviour
{
    public float movementSpeed;

    // Methods
    public BomberPropulsion()
    {
        this.movementSpeed = 0.1f;
    }

    public void Update()
    {
        Vector3 movement = Vector3.forward;
        // Multiplying by deltaTime keeps the speed independent of frame rate. With the default
        // 0.1, the object covers 0.1 units per second.
        movement *= Time.deltaTime * this.movementSpeed;
        this.transform.Translate(movement);
    }

    public void Main()
    {
    }
}
