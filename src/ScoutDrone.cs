/*
 * Drone that paths to the nearest cloud offered by the glider model and, on arriving within 7
 * horizontal units, shrinks that cloud's particles one at a time with a vortex effect and looping
 * sound, then looks for the next cloud. The state goes from IDLE to SEARCHING when a path result
 * arrives, from SEARCHING to HARVESTING on arrival, and back to IDLE when harvesting ends. In
 * GLIDER it also takes the cloud out of the shared list so other drones skip it. CallHelp asks the
 * model for a guard drone at its position.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PixelPlacement;

public class ScoutDrone : DroneAStar
{
    public enum HarvestDroneState
    {
        IDLE = 0,
        SEARCHING = 2,
        HARVESTING = 3,
    }

    [System.NonSerialized] public CS_Cloud targetCloud;
    private GliderGameManagerModel ggmm;
    private Enemy enemyComponent;
    public GameObject vortexParticle;
    private GameObject particleEffect;

    [System.NonSerialized] public HarvestDroneState myState = HarvestDroneState.IDLE;

    public AudioClip callHelpAudio;
    public AudioClip suckingAudio;

    #region setup

    public void StartScout(GliderGameManagerModel ggmm)
    {
        this.ggmm = ggmm;
        GetTarget();
    }

    public override void OnDisable()
    {
        base.OnDisable();
    }

    public virtual void GetTarget()
    {
        targetCloud = ggmm.GetClosestCloud(transform.position);
        if (targetCloud != null)
        {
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
        myState = HarvestDroneState.SEARCHING;
    }

    public virtual IEnumerator HarvestCloud()
    {
        AudioSource myAudio = AudioManagerModel.Current.Play(suckingAudio, transform, AudioManagerModel.AudioType.SFX3D, true);
        GameObject myAudioObject = myAudio.GetComponent<Transform>().gameObject;



        // A drone never given a model through StartScout has a null ggmm, so the removal is
        // skipped then, and also outside GLIDER.
        if (ggmm != null && gameMasterModel.GameState == GameMasterModel.GameStates.GLIDER)
        {
            ggmm.RemoveCloud(targetCloud);
        }
        CloudHarvest harvestManager = targetCloud.transform.GetComponentInChildren<CloudHarvest>();
        List<KeyValuePair<int, Vector2>> particleIndexes = harvestManager.CloudParticles;
        // Sorted ascending by squared distance to the drone; the loop below walks from the end, so
        // the farthest particles are removed first.
        particleIndexes.Sort((KeyValuePair<int, Vector2> p1, KeyValuePair<int, Vector2> p2) => {
            float distanceP1 = GetDistance(transform.position, targetCloud.transform.TransformPoint(targetCloud.ParticleAt(p1.Key).position));
            float distanceP2 = GetDistance(transform.position, targetCloud.transform.TransformPoint(targetCloud.ParticleAt(p2.Key).position));
            return distanceP1.CompareTo(distanceP2);
        });

        Transform graphicParent = transform.FindChild("GraphicParent");
        if(graphicParent != null)
        {
            particleEffect = Instantiate(vortexParticle, graphicParent.position, Quaternion.identity) as GameObject;
            particleEffect.transform.SetParent(graphicParent);
            particleEffect.transform.LookAt(new Vector3(targetCloud.transform.position.x, particleEffect.transform.position.y, targetCloud.transform.position.z));
        }

        if (particleIndexes.Count > 0)
        {
            // One particle every 0.1 s means a 200-particle cloud takes at least 20 seconds; waits
            // while canAct is false add to that without losing the drone's place.
            for (int i = particleIndexes.Count - 1; i >= 0; i--)
            {
                while (!canAct)
                {
                    yield return new WaitForEndOfFrame();
                }
                if (i < particleIndexes.Count)
                {
                    harvestManager.RemoveParticle(particleIndexes[i]);
                    yield return new WaitForSeconds(0.1f);
                }
            }
        }

        // This final check only logs particles whose size is not zero; it does not change the
        // cloud.
        CheckFinishedCloud(targetCloud);
        if (particleEffect != null)
        {
            Destroy(particleEffect);
        }

        Destroy(myAudioObject);

        // FinishHarvesting sets IDLE and requests the next target right away, so the drone moves
        // from cloud to cloud without outside calls.
        FinishHarvesting();
    }

    public virtual void FinishHarvesting()
    {
        myState = HarvestDroneState.IDLE;
        GetTarget();
    }

    private float GetDistance(Vector3 startPos, Vector3 targetPos)
    {
        return (startPos - targetPos).sqrMagnitude;
    }

    public virtual void FixedUpdate()
    {
        // When the drone may not act, it halts motion once and records that, so StopMoving is not
        // called on every tick.
        if (!canAct)
        {
            if (isMoving)
            {
                StopMoving();
                isMoving = false;
            }
            return;
        }

        if (path != null)
        {
            if (currentWaypoint >= path.vectorPath.Count && myState == HarvestDroneState.SEARCHING)
            {
                StopMoving();
                path = null;
                // Horizontal offset to the cloud: the cloud's height is replaced by the drone's,
                // so a vertical gap does not block harvesting.
                Vector3 targetVector = new Vector3(targetCloud.transform.position.x, transform.position.y, targetCloud.transform.position.z) - transform.position;

                if (gameMasterModel.GameState == GameMasterModel.GameStates.GLIDER && ggmm != null)
                {

                    // Harvesting needs the drone within 7 units (49 is 7 squared) and the cloud
                    // still in the shared list; otherwise the cloud is dropped if it is still
                    // listed, and a new target is fetched.
                    if (targetVector.sqrMagnitude > 7 * 7 || !ggmm.HasCloud(targetCloud))
                    {
                        if (ggmm.HasCloud(targetCloud))
                        {

                            ggmm.RemoveCloud(targetCloud);
                        }
                        GetTarget();
                    }
                    else
                    {
                        myState = HarvestDroneState.HARVESTING;
                        StartCoroutine(HarvestCloud());
                    }
                }
                else
                {
                    // Without the glider model, only distance decides.
                    if (targetVector.sqrMagnitude > 7 * 7)
                    {
                        GetTarget();
                    }
                    else
                    {
                        myState = HarvestDroneState.HARVESTING;
                        StartCoroutine(HarvestCloud());
                    }
                }
            }
            else
            {
                Move();

            }
        }
    }

    public override void Move()
    {
        base.Move();
        // Move sets isMoving so the pause branch in FixedUpdate knows to stop motion.
        isMoving = true;
    }

    private void CheckFinishedCloud(CS_Cloud testCloud)
    {
        for (int i = 0; i < testCloud.ParticleCount; i++)
        {
            if (testCloud.ParticleAt(i).size != Vector2.zero)
            {
                Debug.LogWarning("Particle " + i + " of " + testCloud.ParticleCount + " is not scaled to zero!");
            }
        }
    }
    #endregion

    public void CallHelp()
    {
        ggmm.RequestGuardDrone(transform.position);
        AudioManagerModel.Current.Play(callHelpAudio, transform, AudioManagerModel.AudioType.SFX3D);
    }
}
