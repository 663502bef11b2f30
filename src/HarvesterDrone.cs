/*
 * Drone that, once given the glider model, paths to a cloud and, if it arrives within 15 units,
 * drains every listed cloud particle by particle while pulling the clouds and the player toward
 * itself. If it arrives too far away, FixedUpdate drops that cloud and picks another. Harvesting
 * gathers all clouds' particles, sorts them by distance and removes one every 0.02 s. After the
 * build-up sound, an endless loop starts that draws the player in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Edelweiss.DecoupledUpdate;

public class HarvesterDrone : DroneAStar
{

    public enum HarvestDroneState
    {
        IDLE,
        ROAMING,
        HARVESTING
    }

    private HarvestDroneState myState;
    private CS_Cloud targetCloud;
    private GliderGameManagerModel ggmm;
    public GameObject harvestObject;

    private GameObject player;
    private PlayerMovementPhysBoosts playerScript;

    public AudioClip harvestingBuildUp;
    public AudioClip harvestingLoop;

    public void StartHarvester(GliderGameManagerModel ggmm)
    {
        this.ggmm = ggmm;
        GetTarget();
    }

    private void GetTarget()
    {
        // Vector3.zero is passed as the reference position, whereas ScoutDrone passes its own
        // position.
        targetCloud = ggmm.GetClosestCloud(Vector3.zero);
        if(targetCloud != null)
        {
            // The goal keeps the drone's own height; only x and z come from the cloud.
            Vector3 Goal = new Vector3(targetCloud.transform.position.x, transform.position.y, targetCloud.transform.position.z);
            StartPath(transform.TransformPoint(controller.center), Goal, OnPathComplete);
        }
        else
        {
            Debug.Log("Target Cloud is null!");
        }
    }

    public override void OnPathComplete(Pathfinding.Path p)
    {
        base.OnPathComplete(p);
        myState = HarvestDroneState.ROAMING;
    }

    IEnumerator HarvestCloud()
    {
        List<CloudParticleContainer> particleList = new List<CloudParticleContainer>();
        List<CS_Cloud> cloudList = ggmm.GetCloudList;
        List<Transform> cloudTransforms = new List<Transform>();
        Animator myAnimator = GetComponentInChildren<Animator>();
        myAnimator.SetBool("isSucking", true);

        // GetCloudList returns the model's own list, so walking it backward lets RemoveCloud
        // shrink it during the loop without skipping entries.
        for (int i = cloudList.Count - 1; i >= 0; i--)
        {
            cloudTransforms.Add(cloudList[i].transform);
            CloudHarvest harvestManager = cloudList[i].transform.GetComponent<CloudHarvest>();
            List<KeyValuePair<int, Vector2>> particlePositions = harvestManager.CloudParticles;
            for (int j = particlePositions.Count - 1; j >= 0; j--)
            {
                particleList.Add(new CloudParticleContainer(harvestManager, particlePositions[j]));
            }
            ggmm.RemoveCloud(cloudList[i]);
        }

        // Sorted ascending by squared distance to the drone; the removal loop below runs from the
        // end, so the farthest particles go first.
        particleList.Sort((CloudParticleContainer p1, CloudParticleContainer p2) => {
            Edelweiss.CloudSystem.CloudParticle p1CloudParticle = p1.CloudHarvester.GetCloud.ParticleAt(p1.ParticleInfo.Key);
            Edelweiss.CloudSystem.CloudParticle p2CloudParticle = p2.CloudHarvester.GetCloud.ParticleAt(p2.ParticleInfo.Key);
            float distanceP1 = GetDistance(transform.position, p1.CloudHarvester.transform.TransformPoint(p1CloudParticle.position));
            float distanceP2 = GetDistance(transform.position, p2.CloudHarvester.transform.TransformPoint(p2CloudParticle.position));
            return distanceP1.CompareTo(distanceP2);
        });

        if (particleList.Count > 0)
        {
            AudioManagerModel.Current.Play(harvestingBuildUp, transform, AudioManagerModel.AudioType.SFX3D, false);
            // The player pull begins only after the build-up clip's length in seconds has passed.
            Invoke("StartSucking", harvestingBuildUp.length);
            for (int i = particleList.Count - 1; i >= 0; i--)
            {
                while (!canAct)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (particleList[i].CloudHarvester != null && i < particleList.Count)
                {
                    particleList[i].CloudHarvester.RemoveParticle(particleList[i].ParticleInfo);
                    SuckClouds(cloudTransforms);
                    // At one particle per 0.02 s, a 500-particle harvest takes at least 10
                    // seconds, and each step also nudges the clouds closer.
                    yield return new WaitForSeconds(0.02f);
                }
            }
        }
        myState = HarvestDroneState.IDLE;
    }

    private void StartSucking()
    {
        AudioManagerModel.Current.Play(harvestingLoop, transform, AudioManagerModel.AudioType.SFX3D, true);
        StartCoroutine(SuckPlayer());
    }

    private float GetDistance(Vector3 startPos, Vector3 targetPos)
    {
        return (startPos - targetPos).sqrMagnitude;
    }

    private void SuckClouds(List<Transform> cloudTransforms)
    {
        foreach (Transform c in cloudTransforms)
        {
            Vector3 targetPos = new Vector3(transform.position.x, c.position.y, transform.position.z);
            Vector3 distance = c.position - targetPos;

            // A cloud stops being pulled once it is within 7 horizontal units (49 is 7 squared);
            // until then it moves toward the drone by twice the frame delta on each call.
            if (distance.sqrMagnitude > 49)
            {
                Vector3 goalPos = c.position - distance.normalized * Time.deltaTime * 2f;
                c.position = goalPos;
            }
        }
    }

    IEnumerator SuckPlayer()
    {
        if(player == null)
        {
            player = ggmm.GetPlayer;
            playerScript = player.GetComponent<PlayerMovementPhysBoosts>();
        }
        harvestObject.SetActive(true);
        while(true)
        {
            if (canAct)
            {
                Vector3 playerDistance = transform.position - player.transform.position;
                // The pull applies only within 70 units; 70 squared is 4900.
                if (playerDistance.sqrMagnitude < Mathf.Pow(70, 2))
                {
                    // Squared distance is the eased input, with 4900 as its full range, so the
                    // interpolation only ever sees inputs from 0 up to 4900.
                    float suckforce = Interpolate.EaseOutQuad(70f, -70f, playerDistance.sqrMagnitude, Mathf.Pow(70, 2));
                    playerScript.HarvesterSucking(playerDistance.normalized, suckforce);
                }
            }
            // Pull updates are paced to physics steps, and the loop never ends on its own.
            yield return new WaitForFixedUpdate();
        }
    }

    public void FixedUpdate()
    {
        if (!canAct)
            return;

        if (path != null)
        {
            if (currentWaypoint >= path.vectorPath.Count && myState == HarvestDroneState.ROAMING)
            {
                path = null;
                Vector3 targetVector = new Vector3(targetCloud.transform.position.x, transform.position.y, targetCloud.transform.position.z);
                // 225 is 15 squared: the drone harvests only if its path ended within 15
                // horizontal units of the cloud.
                if ((targetVector - transform.position).sqrMagnitude > 225)
                {
                    // A cloud that was reached but is too far away is dropped from the shared
                    // list, so GetClosestCloud no longer offers it.
                    if (ggmm.HasCloud(targetCloud))
                    {
                        ggmm.RemoveCloud(targetCloud);
                        GetTarget();
                    }
                    else
                    {
                        GetTarget();
                    }
                }
                else
                {
                    myState = HarvestDroneState.HARVESTING;
                    StartCoroutine(HarvestCloud());
                }
            }
            else
            {
                Move();
            }
        }
    }
}

/// <summary>
/// Pairs a particle entry with the CloudHarvest that owns it, so particles from several clouds can
/// be sorted and removed together.
/// </summary>
public class CloudParticleContainer
{

    public CloudParticleContainer(CloudHarvest cloudHarvester, KeyValuePair<int, Vector2> particleInfo){
        this.CloudHarvester = cloudHarvester;
        this.ParticleInfo = particleInfo;
    }

    public CloudHarvest CloudHarvester{ get; private set; }
    public KeyValuePair<int, Vector2> ParticleInfo { get; private set; }
}
