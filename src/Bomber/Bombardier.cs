/*
 * Drops bombs over the network. BombsAway sends a DropDaBomb RPC to all peers. Each receiving
 * instance waits the given delay, spawns a copy of the bomb prefab at this object's position and
 * rotation, and hands the copy this bomberBrain.
 */
using Boo.Lang;
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class Bombardier : MonoBehaviour
{
    public Rigidbody bomb;

    public BomberLogic bomberBrain;

    // Methods
    public Bombardier()
    {
    }

    public void BombsAway(float delay)
    {
        // RPCMode.All includes the sender, so the caller's own instance also spawns a bomb.
        this.networkView.RPC("DropDaBomb", RPCMode.All, new object[]
        {
            delay
        });
    }

    [RPC]
    public IEnumerator DropDaBomb(float delay)
    {
        yield return new WaitForSeconds(delay);
        Rigidbody droppedBomb = (Rigidbody)UnityEngine.Object.Instantiate(this.bomb, this.transform.position, this.transform.rotation);
        BombLogic bombLogic = (BombLogic)droppedBomb.gameObject.GetComponent(typeof(BombLogic));
        // The spawned bomb gets this object's bomberBrain reference.
        bombLogic.bomberBrain = this.bomberBrain;
    }

    public void Main()
    {
    }
}
