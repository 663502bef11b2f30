/*
 * Base enemy component holding bounce, torque and collision-audio settings plus a player-collision
 * event; its controller-hit hook is an empty virtual for subclasses.
 */
using UnityEngine;

public class Enemy : MonoBehaviour {

    public float bounceForce;
    public float torqueForce;

    [System.NonSerialized]
    public Vector3 distanceVector;

    [System.NonSerialized] public GameObject hitParticles;
    public AudioClip[] collisionAudio;

    public event System.Action PlayerCollisionEvent;

    public virtual void OnControllerColliderHit(ControllerColliderHit coll)
    {
    }
}
