/*
 * Runs one spawned bomber's life. Start finds the command object, plays audio and waits growDelay.
 * Grow then scales the body up until its x scale reaches localObjScale, after which bombing and
 * shrinking run side by side. Bombing raycasts down each frame until terrain is under dropPoint,
 * then opens the bay doors and tells the bombardier to drop. Shrink waits shrinkDelay, scales the
 * body down and then calls DestroyThisBomberNow, which also runs when the bomber is shot down.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class BomberLogic : MonoBehaviour
{
    public BomberCommandLogic bomberCommand;

    public Bombardier bombardier;

    public Transform bombDoors;

    public Transform bomberBody;

    public Transform dropPoint;

    public float growDelay;

    public float shrinkDelay;

    public float fadeSpeed;

    public float localObjScale;

    public float openSpeed;

    public float bombDropDelay;

    public bool bombDropped;

    // Methods
    public BomberLogic()
    {
        this.growDelay = 1f;
        this.shrinkDelay = 1f;
        this.fadeSpeed = 0.1f;
        this.localObjScale = 0.003f;
        this.openSpeed = 0.1f;
        this.bombDropDelay = 1f;
        this.bombDropped = false;
    }

    public IEnumerator Start()
    {
        this.bomberCommand = (BomberCommandLogic)UnityEngine.Object.FindObjectOfType(typeof(BomberCommandLogic));
        this.bombDropDelay = UnityEngine.Random.Range(0f, this.bombDropDelay);
        if (this.audio && Game.inst.pbsCanSFX)
        {
            this.audio.Play();
        }
        yield return new WaitForSeconds(this.growDelay);
        this.StartCoroutine_Auto(this.Grow());
    }

    public IEnumerator Grow()
    {
        // All three axes grow by fadeSpeed × deltaTime each frame until x reaches the target,
        // possibly overshooting by one step. At 60 fps, 0.1 × 1/60 ≈ 0.00167 per frame, so a body
        // starting at 0 reaches 0.003 in two frames.
        while (this.bomberBody.localScale.x < this.localObjScale)
        {
            Vector3 scale = this.bomberBody.localScale;
            scale.x = this.bomberBody.localScale.x + this.fadeSpeed * Time.deltaTime;
            this.bomberBody.localScale = scale;
            scale = this.bomberBody.localScale;
            scale.y = this.bomberBody.localScale.y + this.fadeSpeed * Time.deltaTime;
            this.bomberBody.localScale = scale;
            scale = this.bomberBody.localScale;
            scale.z = this.bomberBody.localScale.z + this.fadeSpeed * Time.deltaTime;
            this.bomberBody.localScale = scale;
            yield return null;
        }
        this.StartCoroutine_Auto(this.BombTheStuffingOutOfThem());
        // Shrinking starts in the same frame as bombing. If no terrain is found before the body
        // shrinks away, the bomber is destroyed without dropping, since its coroutines end with
        // the object.
        this.StartCoroutine_Auto(this.Shrink());
    }

    public IEnumerator BombTheStuffingOutOfThem()
    {
        while (!this.bombDropped)
        {
            RaycastHit groundHit = default(RaycastHit);
            Vector3 direction = this.dropPoint.TransformDirection(Vector3.down);
            // Accepts any hit within 200 units whose tag contains "terrain" anywhere.
            if (Physics.Raycast(this.dropPoint.position, direction, out groundHit, 200f) && groundHit.transform.tag.IndexOf("terrain") != -1)
            {
                // The integer overload gives a delay of 1, 2 or 3, which is passed to BombsAway.
                this.bombDropDelay = UnityEngine.Random.Range(1, 4);
                this.OpenBombBayDoors();
                this.bombardier.BombsAway(this.bombDropDelay);
                this.bombDropped = true;
            }
            yield return null;
        }
    }

    public void OpenBombBayDoors()
    {
        this.bombDoors.animation.Play();
    }

    public IEnumerator Shrink()
    {
        yield return new WaitForSeconds(this.shrinkDelay);
        // Stops once x is at or below 0.0001; the last step can leave the scale slightly negative.
        while (this.bomberBody.localScale.x > 0.0001f)
        {
            Vector3 scale = this.bomberBody.localScale;
            scale.x = this.bomberBody.localScale.x - this.fadeSpeed * Time.deltaTime;
            this.bomberBody.localScale = scale;
            scale = this.bomberBody.localScale;
            scale.y = this.bomberBody.localScale.y - this.fadeSpeed * Time.deltaTime;
            this.bomberBody.localScale = scale;
            scale = this.bomberBody.localScale;
            scale.z = this.bomberBody.localScale.z - this.fadeSpeed * Time.deltaTime;
            this.bomberBody.localScale = scale;
            yield return null;
        }
        this.DestroyThisBomberNow();
    }

    public void DestroyThisBomberNow()
    {
        if (this.bomberCommand)
        {
            // Mode 2 schedules the next bomber 16 to 49 seconds later, whether this one was shot
            // down or shrank away.
            this.bomberCommand.PlanNewBomberMission(2);
        }
        Game.inst.ResetIcon("bomber");
        Network.Destroy(this.gameObject);
    }

    public void Main()
    {
    }
}
