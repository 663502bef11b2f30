/*
 * Map-phase scout drone that finds its own targets by sorting every Cloud-tagged object by
 * distance and taking the nearest one not occupied by a harvester. While it is not harvesting in
 * the MAP state, it picks a new target every scanningInterval seconds. Harvesting marks the cloud
 * occupied and turns on the sucking animation and particles. When it finishes, it calls the
 * cloud's HarvesterTeleport, hides those effects and lets the base class choose the next target.
 */
using PixelPlacement;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MapHarverserDrone : ScoutDrone
{
    public float scanningInterval;
    private float lastScan;

    private Animator myAnimator;
    public GameObject harvestParticles;

    public override void Awake()
    {
        base.Awake();
        myAnimator = GetComponentInChildren<Animator>();
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Re-enabling the drone mid-harvest restarts the coroutine, which Unity stopped on
        // disable; with no target left, the drone drops to IDLE and searches again.
        if (myState == HarvestDroneState.HARVESTING && targetCloud != null)
            StartCoroutine(HarvestCloud());
        else if (myState == HarvestDroneState.HARVESTING && targetCloud == null)
        {
            myState = HarvestDroneState.IDLE;
            GetTarget();
        }
    }

    public override void GetTarget()
    {
        targetCloud = GetClosestCloud();
        if (targetCloud != null)
        {
            StartPathToTarget();
        }
        else
        {
            Debug.Log("Target Cloud is null!");
        }
    }

    public override void StartPath(Vector3 startPos, Vector3 endPos, OnPathDelegate callback)
    {
        if (seeker == null)
        {
            Debug.LogWarning("Seeker missing");
        }
        seeker.StartPath(startPos, endPos, callback, 2);
    }

    private CS_Cloud GetClosestCloud()
    {
        List<GameObject> cloudList = new List<GameObject>();
        cloudList.AddRange(GameObject.FindGameObjectsWithTag("Cloud"));
        cloudList.Sort((GameObject p1, GameObject p2) => {
            float distanceP1 = GetDistance(transform.position, p1.transform.position);
            float distanceP2 = GetDistance(transform.position, p2.transform.position);
            return distanceP1.CompareTo(distanceP2);
        });

        foreach (GameObject c in cloudList)
        {
            // Clouds claimed by another harvester are skipped, so the nearest free cloud wins; if
            // every cloud is taken, the method returns null.
            if (!c.GetComponent<CloudMovement>().OccupiedByHarvester)
            {
                return c.GetComponentInChildren<CS_Cloud>();
            }
        }
        Debug.LogWarning("No clouds for Harvester!");
        return null;
    }

    private float GetDistance(Vector3 startPos, Vector3 targetPos)
    {
        return (startPos - targetPos).sqrMagnitude;
    }

    private void StartPathToTarget()
    {
        // Occupancy is checked again because another harvester may have claimed the cloud since it
        // was chosen; if so, a new target is picked.
        if (targetCloud != null && !targetCloud.GetComponentInParent<CloudMovement>().OccupiedByHarvester)
        {
            Vector3 Goal = new Vector3(targetCloud.transform.position.x, transform.position.y, targetCloud.transform.position.z);
            StartPath(transform.TransformPoint(GetCenter()), Goal, OnPathComplete);
            // Each new path resets the scan timer, so FixedUpdate waits a full interval before
            // retargeting.
            lastScan = Time.time;
        }
        else
        {
            GetTarget();
        }
    }

    public override void FinishHarvesting()
    {
        targetCloud.gameObject.GetComponentInParent<CloudMovement>().HarvesterTeleport();
        myAnimator.SetBool("isSucking", false);
        harvestParticles.SetActive(false);
        base.FinishHarvesting();
    }

    public override IEnumerator HarvestCloud()
    {
        myAnimator.SetBool("isSucking", true);
        targetCloud.GetComponentInParent<CloudMovement>().OccupyCloud();
        harvestParticles.SetActive(true);
        // The base coroutine is returned rather than started here; the caller starts it after
        // these effects are already on.
        return base.HarvestCloud();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        if (Time.time >= lastScan + scanningInterval && myState != HarvestDroneState.HARVESTING && gameMasterModel.GameState == GameMasterModel.GameStates.MAP)
        {
            GetTarget();
        }
    }
}
