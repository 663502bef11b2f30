/*
 * Wraps an A* Seeker and moves this object along the returned path. A subclass must call Setup
 * first. Setup caches the Seeker, chooses between CharacterController and RVOController movement,
 * and registers for game state changes. StartPath asks the seeker for a path. OnPathComplete
 * stores a successful path and restarts at waypoint 0. Move, called each fixed step, turns toward
 * the current waypoint, steps toward it, and advances when close.
 */
using UnityEngine;
using Pathfinding;
using Pathfinding.Util;
using Pathfinding.RVO;

///<summary>
///Called/substitute parent-script for the A* seeker componenet. Has functions to create and act on a path.
///Moves with a CharacterController when present, otherwise with an RVOController.
///</summary>
public class AStarController : GameStatusListenerMono
{
    [System.NonSerialized]
    public Seeker seeker;
    [System.NonSerialized]
    public CharacterController controller;
    [System.NonSerialized]
    public Path path;

    public float speed = 100.0f;
    public float nextWaypointDistance = 3.0f;
    public float rotationSpeed = 2.0f;
    [System.NonSerialized]
    public bool canAct;

    [System.NonSerialized]
    public int currentWaypoint;

    [System.NonSerialized]
    public bool isRVO;
    [System.NonSerialized]
    public RVOController rvoController;

    /// <summary>
    /// isRVO becomes true whenever there is no CharacterController, even if no RVOController exists
    /// either.
    /// </summary>
    public virtual void Setup()
    {
        seeker = GetComponent<Seeker>();

        controller = GetComponent<CharacterController>();
        if (controller != null)
        {
            isRVO = false;
        }
        else
        {
            rvoController = GetComponent<RVOController>();
            isRVO = true;
        }

        gameMasterModel = GetScripts.GetGameMasterModel();
        SetupGameStatusListener(gameMasterModel);
    }

    public virtual void OnDestroy()
    {
        TearDownGameStatusListener();
    }

    public virtual void StartPath(Vector3 startPos, Vector3 endPos, OnPathDelegate callback)
    {

        // Only logs a warning when the seeker is null; execution still continues to the call
        // below.
        if (seeker == null)
        {
            Debug.LogWarning("Seeker missing");
        }

        seeker.StartPath(startPos, endPos, callback);
    }

    /// <summary>
    /// The graphMask overload limits the search to the graphs selected in the mask.
    /// </summary>
    public virtual void StartPath(Vector3 startPos, Vector3 endPos, OnPathDelegate callback, int graphMask)
    {
        if (seeker == null)
        {
            Debug.LogWarning("Seeker missing");
        }

        seeker.StartPath(startPos, endPos, callback, graphMask);
    }

    /// <summary>
    /// A path with an error is ignored, so any earlier path and waypoint index stay in place.
    /// </summary>
    public virtual void OnPathComplete(Pathfinding.Path p)
    {
        Debug.Log("Yay, we got a path back on: " + this.gameObject + " Did it have an error? " + p.error);
        if (!p.error)
        {
            path = p;
            // Reset the waypoint counter
            currentWaypoint = 0;
        }
    }

    /// <summary>
    /// Move does not check the path itself. canAct must only be true while path is set and
    /// currentWaypoint is below vectorPath.Count.
    /// </summary>
    public virtual void Move()
    {
        if (canAct)
        {

            //Direction to the next waypoint
            //need to be rotated to player

            //Player should look at the path
            //Look at the z pos and not the rotation pos
            Quaternion fromQ = transform.rotation;
            // The target keeps this object's own height, so turning happens only around the
            // vertical axis.
            Vector3 lookPos = new Vector3(path.vectorPath[currentWaypoint].x, transform.position.y, path.vectorPath[currentWaypoint].z);

            // LookAt is only used to compute the target rotation. The original rotation is
            // restored before blending.
            transform.LookAt(lookPos);
            Quaternion toQ = transform.rotation;
            transform.rotation = fromQ;

            float angle = Vector3.Angle(transform.forward, (lookPos - transform.position).normalized);
            float angleSpeed = rotationSpeed * angle;
            // Since angleSpeed is rotationSpeed × angle, t works out to rotationSpeed for any
            // nonzero angle, then gets capped at 1. With the default of 2, the turn completes in a
            // single step.
            float t = 1 / angle * angleSpeed;
            t = Mathf.Min(1.0f, t);

            if (t <= 1)
            {
                transform.rotation = Quaternion.Lerp(fromQ, toQ, t);
            }

            Vector3 dir = (path.vectorPath[currentWaypoint] - transform.position).normalized;
            // Speed is scaled by the fixed step. At speed 100 and a 0.02 step, dir has length 2.
            dir *= speed * Time.fixedDeltaTime;

            //Move the player
            ApplyMove(dir);

            //Check if close to the next waypoint
            if (Vector3.Distance(transform.position, path.vectorPath[currentWaypoint]) < nextWaypointDistance)
            {

                //Select the next waypoint
                currentWaypoint++;
            }


        }
    }

    private void ApplyMove(Vector3 dir)
    {
        if (!isRVO)
        {
            // SimpleMove treats dir as a velocity, applies gravity, and ignores dir's y component.
            controller.SimpleMove(dir);
        }
        else
        {
            rvoController.Move(dir);
        }
    }

    public Vector3 GetCenter()
    {
        if (!isRVO)
        {
            return controller.center;
        }
        else
        {
            return rvoController.center;
        }
    }

    public virtual void StopMoving()
    {
        // Only the RVO controller needs an explicit zero. A CharacterController stops once
        // SimpleMove is no longer called.
        if (isRVO)
            rvoController.Move(Vector3.zero);
    }
}
