/*
 * Keeps the camera at a height above a point ahead of the glider, raising it during turns and
 * lowering it otherwise. The camera is tilted to look at that point, with yaw and roll removed.
 */
using System;
using UnityEngine;
using Pathfinding;

public class BoolEventArgs : EventArgs
{
    public bool myBool;

    public BoolEventArgs(bool myBool)
    {
        this.myBool = myBool;
    }
}

public class SmoothCamera : MonoBehaviour
{
    Transform target;
    public float minDistance = 20.0f;
    public float maxDistance = 35.0f;
    private float currentDistance;
    public float lead = 3.0f;
    public float targetLead = 4.0f;
    private float currentLead;
    public float distanceDamping = 1.0f;
    public float positionDamping = 200.0f;
    public float rotationDamping = 10.0f;
    PlayerMovementPhysBoosts playerMovement;

    public void Awake()
    {
        currentDistance = minDistance;
        currentLead = lead;
    }

    void LateUpdate()
    {
        if (target == null)
        {
            target = GameObject.Find("GliderV01").transform;
        }
        if (playerMovement == null) 
        {
            playerMovement = GameObject.FindGameObjectWithTag("Player").transform.GetComponent<PlayerMovementPhysBoosts>();
        }

        // Height changes per frame, not per second. With the defaults, no turn lowers it by 1 per
        // frame down to 20, and both turn flags raise it by 1 per frame up to 35. A single turn
        // raises it by 0.5, taking 30 frames to go from 20 to 35.
        if (!playerMovement.IsTurningLeft && !playerMovement.IsTurningRight) 
        {
            currentDistance = Mathf.Max(currentDistance - distanceDamping, minDistance);
        }
        else if (playerMovement.IsTurningLeft && playerMovement.IsTurningRight)
        {
            currentDistance = Mathf.Min(currentDistance + distanceDamping, maxDistance);
        }
        else 
        {
            currentDistance = Mathf.Min(currentDistance + distanceDamping * 0.5f, maxDistance);
        }

        // The lead point is in the target's local space, but the height and currentLead offsets
        // are added along world axes.
        Vector3 myPosition = target.TransformPoint(0, 0, targetLead) + new Vector3(0, currentDistance, currentLead);

        transform.position = myPosition;

        Vector3 lookAtPoint = target.position + target.forward * targetLead;
        Quaternion lookRotationValue = Quaternion.LookRotation(lookAtPoint - transform.position, Vector3.up);
        // Only pitch is kept, so the camera never yaws or rolls with the glider.
        lookRotationValue = Quaternion.Euler(lookRotationValue.eulerAngles.x, 0, 0);

        transform.rotation = lookRotationValue;

    }
}
