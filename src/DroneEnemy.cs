/*
 * Pushes a drone's graphic back along the hit direction when the player touches its controller,
 * then eases it back in a second phase of equal length. isBumping blocks a new bump until the
 * current one has finished.
 */
using System;
using System.Collections;
using UnityEngine;

using Random = UnityEngine.Random;

public class DroneEnemy : Enemy {

    public Transform graphicParent;
    public float bumpDistance;
    public float bumpDuration;


    private Vector3 originalPos;
    private bool isBumping;


    public override void OnControllerColliderHit(ControllerColliderHit coll){
        base.OnControllerColliderHit(coll);

        if (coll.gameObject.tag == "Player" && !isBumping){
            Debug.Log("Collision with player");
            StartCoroutine(Bump());
        }
    }


    public void Awake()
    {
        // Rest position that every bump starts from and snaps back to at the end.
        originalPos = graphicParent.localPosition;
    }

    //Lerp from current to position
    private IEnumerator Bump() {
        isBumping = true;
        // Only the horizontal part of distanceVector from Enemy is used, rescaled to bumpDistance;
        // e.g. (3,5,4) with bumpDistance 2 gives (1.2,0,1.6).
        Vector3 distance = new Vector3(distanceVector.x, 0.0f, distanceVector.z).normalized * bumpDistance;
        Vector3 targetPos = originalPos - distance;

        Vector3 tempPos = graphicParent.localPosition;

        float lerpTime = 0.0f;

        //forwards
        while (lerpTime < bumpDuration){

            // Starts at originalPos with a change of -distance, so this phase heads toward
            // targetPos, where the backward phase begins.
            tempPos.x = Interpolate.EaseOutSine(originalPos.x, -distance.x, lerpTime, bumpDuration);
            tempPos.z = Interpolate.EaseOutSine(originalPos.z, -distance.z, lerpTime, bumpDuration);

            graphicParent.localPosition = tempPos;

            lerpTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        //backwards
        lerpTime = 0.0f;
        while (lerpTime < bumpDuration){

            tempPos.x = Interpolate.EaseInSine(targetPos.x, distance.x, lerpTime, bumpDuration);
            tempPos.z = Interpolate.EaseInSine(targetPos.z, distance.z, lerpTime, bumpDuration);

            graphicParent.localPosition = tempPos;

            lerpTime += Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }

        // The loops stop once lerpTime passes bumpDuration, short of the exact end, so the
        // position is snapped to rest here.
        graphicParent.localPosition = originalPos;
        isBumping = false;
        Debug.Log("Set to original position: " + graphicParent.localPosition);
    }

}
