/*
 * Pushes the player's rigidbody back off enemies and layer-10 objects, spins it, and costs one
 * health per bump. OnCollisionEnter bumps on first contact and, for "Enemy"-tagged objects, also
 * starts a coroutine that jolts the enemy's GraphicParent child out and back. OnCollisionStay
 * bumps again after every 0.25 s of continued layer-10 contact, and OnCollisionExit clears that
 * timer. BumpPlayer sets distanceVector and Bump reads it, so the bump must run before the
 * coroutine starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BumpingWithEnemy : MonoBehaviour
{
    /// <summary>
    /// Reversed, normalized stored velocity from the latest BumpPlayer call; Bump uses it for the
    /// jolt direction.
    /// </summary>
    private Vector3 distanceVector;
    public float bounceForce;
    public float torqueForce;
    public float bumpDistance; // Normally within 1 - 3
    public float bumpDuration; // Normally within 0.02 and 0.5
    public GameObject hitParticles;
    public AudioClip[] collisionAudio;
    /// <summary>
    /// Seconds of continued layer-10 contact, shared by every layer-10 collider and cleared on a
    /// repeat bump or on exit.
    /// </summary>
    private float collisionTimer;

    public event System.Action PlayerCollisionEvent;

    public void OnCollisionEnter(Collision collision)
    {
        // If player collision with eni
        if (collision.transform.tag == "Enemy")
        {
            BumpPlayer(collision);

            Transform graphicParent = collision.transform.Find("GraphicParent");
            // Started after BumpPlayer so distanceVector already holds this hit's direction.
            StartCoroutine(Bump(graphicParent));
        }
        // If player collides with metal and we do not want a bump effect
        else if (collision.gameObject.layer == 10)
        {
            BumpPlayer(collision);
        }
    }

    public void OnCollisionStay(Collision collision)
    {
        // If we stay on the exterior metal the player keeps getting bumped while stuck
        if (collision.gameObject.layer == 10)
        {
            collisionTimer += Time.deltaTime;

            // At 60 fps, deltaTime is about 0.0167, so a stuck player is bumped again roughly
            // every 15 frames.
            if (collisionTimer >= 0.25f)
            {
                Debug.Log("Bumping stuck player");
                BumpPlayer(collision);
                collisionTimer = 0f;
            }
        }
    }

    public void OnCollisionExit(Collision collision)
    {
        if (collision.gameObject.layer == 10)
            collisionTimer = 0f;
    }

    public virtual void BumpPlayer(Collision coll)
    {
        PlayerMovementPhysBoosts playerMovementPhysBoosts = GetComponent<PlayerMovementPhysBoosts>();
        distanceVector = -playerMovementPhysBoosts.storedVelocity.normalized; // BEWARE NORMALIZED !!!!

        // Example: moving along (0,0,-1), distanceVector is (0,0,1); with normal (0,0,1), Reflect
        // gives (0,0,-1), and the negated impulse below pushes +z, back out of the wall.
        Vector3 reflection = Vector3.Reflect((distanceVector.normalized), (coll.contacts[0].normal));
        reflection = new Vector3(reflection.x, 0, reflection.z);

        // Debug show incoming direction
        Debug.DrawLine(coll.contacts[0].point, coll.contacts[0].point + distanceVector.normalized * 10, Color.green, 5f);
        Debug.DrawLine(coll.contacts[0].point, coll.contacts[0].point - coll.contacts[0].normal * 10, Color.grey, 5f);
        Debug.DrawLine(coll.contacts[0].point, coll.contacts[0].point - reflection.normalized * 10, Color.red, 5f);

        // Stopping physic slide
        Vector3 bounceVectors = reflection.normalized * bounceForce * rigidbody.velocity.magnitude;

        // Max 150, min 50
        if (bounceVectors.sqrMagnitude > Mathf.Pow(150, 2))
        {
            bounceVectors = bounceVectors.normalized * 150;
        }
        else if (bounceVectors.sqrMagnitude < Mathf.Pow(50, 2))
        {
            bounceVectors = bounceVectors.normalized * 50;
        }

        // reverse (again) for the hit with enemy
        rigidbody.AddForce(-bounceVectors, ForceMode.Impulse);

        // Spin away
        Vector3 collisionLocalPoint = coll.transform.InverseTransformPoint(coll.contacts[0].point);
        float torque = torqueForce * rigidbody.velocity.sqrMagnitude;

        // The contact point is in the other object's local space, and its side picks the spin
        // direction about Y.
        if (collisionLocalPoint.x > 0)
            rigidbody.AddTorque(new Vector3(0, -torque, 0), ForceMode.Impulse);
        else
            rigidbody.AddTorque(new Vector3(0, torque, 0), ForceMode.Impulse);

        GetScripts.GetGameMasterView().Model.StatsManager.HealthGlider.ChangeCurrentHealth(-1f);

        // If the collision is with another scout drone, have the drone call for help
        ScoutDrone enemy = coll.transform.GetComponent<ScoutDrone>();
        // Only objects carrying ScoutDrone call for help; other enemies and metal skip this.
        if (enemy != null)
        {
            enemy.CallHelp();
        }

        // The event is null while nothing is subscribed.
        if (PlayerCollisionEvent != null)
            PlayerCollisionEvent();

        // The integer Random.Range excludes its upper bound, so any index from 0 to Length-1 can
        // be picked.
        AudioManagerModel.Current.Play(collisionAudio[Random.Range(0, collisionAudio.Length)], transform, AudioManagerModel.AudioType.SFX3D);

        GameObject go = Instantiate(hitParticles, coll.contacts[0].point, Quaternion.identity) as GameObject;
        // The spark effect removes itself after 2 seconds.
        Destroy(go, 2);
    }

    IEnumerator Bump(Transform graphicParent)
    {
        Vector3 originalPos = graphicParent.localPosition;
        //Graphic child local space is also offseting when hit, so TransformPoint seems to compensate eniver on/off when recived impact - remove the offset by finding world position coordinatens ans conveting it back to the parents local space
        Vector3 targetPos = graphicParent.InverseTransformPoint(graphicParent.position - (distanceVector.normalized * bumpDistance));
        Vector3 tempPos = graphicParent.localPosition;
        
        Vector3 distance = targetPos - originalPos;
        float lerpTime = 0;

        // This loop eases out toward the target and the next one eases back. Only x and z change,
        // and y keeps its original value.
        while (lerpTime < bumpDuration)
        {
            tempPos.x = Interpolate.EaseOutSine(originalPos.x, distance.x, lerpTime, bumpDuration);
            tempPos.z = Interpolate.EaseOutSine(originalPos.z, distance.z, lerpTime, bumpDuration);

            graphicParent.localPosition = tempPos;

            lerpTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        lerpTime = 0f;

        while (lerpTime < bumpDuration)
        {
            tempPos.x = Interpolate.EaseInSine(targetPos.x, -distance.x, lerpTime, bumpDuration);
            tempPos.z = Interpolate.EaseInSine(targetPos.z, -distance.z, lerpTime, bumpDuration);

            graphicParent.localPosition = tempPos;

            lerpTime += Time.deltaTime;

            yield return new WaitForEndOfFrame();
        }

        // The loops stop once lerpTime passes bumpDuration, which can fall short of the exact end,
        // so this snaps the model back.
        graphicParent.localPosition = originalPos;
    }
}
