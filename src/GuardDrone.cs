/*
 * Pathfinding drone that waits ARMED, checking every 60 physics ticks whether the player is within
 * 60 units; if so, it turns toward the player while drawing an aiming laser and then fires a
 * projectile. AlarmAtPos sends it along an A* path: the path result sets OTW, FixedUpdate moves it
 * through the waypoints, and at the end it returns to ARMED.
 */
using Edelweiss.DecoupledUpdate;
using System.Collections;
using UnityEngine;
public class GuardDrone : DroneAStar
{

    public enum DroneState
    {
        IDLE,
        OTW,
        ARMED,
        SHOOTING
    }

    private int counter;

    private LineRenderer lineRenderer;

    public Transform origin;
    private Transform destination;
    private Ray ray;

    [System.NonSerialized] public Transform player;

    private DroneState myState = DroneState.ARMED;
    public GameObject shotPrefab;

    public float rayLength = 50f;

    public bool friendlyFire = true;

    public override void Awake()
    {
        base.Awake();
        CheckForPlayerTransform();
        lineRenderer = GetComponent<LineRenderer>();
        lineRenderer.SetPosition(0, origin.position);
        lineRenderer.enabled = false;
    }

    public void AlarmAtPos(Vector3 pos)
    {
        StartPath(transform.TransformPoint(controller.center), pos, OnPathComplete);
    }

    public override void OnPathComplete(Pathfinding.Path p)
    {
        base.OnPathComplete(p);
        myState = DroneState.OTW;
    }

    public void FixedUpdate()
    {
        if (!canAct)
            return;

        if (myState == DroneState.ARMED)
        {
            counter++;

            // The check runs on every 60th physics tick, for example every 1.2 s at Unity's
            // default 0.02 s fixed step.
            if (counter % 60 == 0)
            {
                CheckForPlayer();
                counter = 0;
            }
        }
        else if (path != null)
        {
            // Reaching the last waypoint counts only in OTW; in any other non-ARMED state that
            // still has a path, the drone just keeps moving.
            if (currentWaypoint >= path.vectorPath.Count && myState == DroneState.OTW)
            {
                path = null;
                CheckForPlayerTransform();
                myState = DroneState.ARMED;
            }
            else
            {
                Move();
            }
        }
    }

    private void CheckForPlayer()
    {
        // Squared distance avoids a square root: 3600 is 60 units squared.
        if ((transform.position - player.position).sqrMagnitude < 3600)
        {
            StartCoroutine(Shoot());
        }
    }

    public virtual IEnumerator Shoot()
    {
        // SHOOTING keeps FixedUpdate from starting another Shoot coroutine until this shot has
        // finished.
        myState = DroneState.SHOOTING;
        bool reached = false;
        while (!reached)
        {
            // The target rotation is found with LookAt and the original rotation is then restored,
            // so each frame only the lerped step below is applied.
            Quaternion startRotation = transform.rotation;
            Vector3 playerPos2D = new Vector3(player.position.x, transform.position.y, player.position.z);
            transform.LookAt(playerPos2D);
            Quaternion targetRotation = transform.rotation;
            transform.rotation = startRotation;

            float rotationSpeed = 3f;
            float totalAngle = Vector3.Angle(transform.forward, (playerPos2D - transform.position).normalized);
            // The lerp fraction covers a fixed 3 degrees per frame: with 30 degrees left it is
            // 0.1, and once 3 degrees or less remain it clamps to 1 and the loop ends. A zero
            // angle gives infinity, which also clamps to 1.
            float angleFactor = 1f / totalAngle * rotationSpeed;
            angleFactor = Mathf.Min(1, angleFactor);

            transform.rotation = Quaternion.Lerp(startRotation, targetRotation, angleFactor);

            ShootRay();

            if (angleFactor >= 1)
            {
                reached = true;
            }
            yield return new WaitForEndOfFrame();
        }

        Vector3 instantiationPos = transform.position;
        // The shot spawns at the player's height, and because the drone only turned in the
        // horizontal plane, the projectile flies level with the player.
        instantiationPos.y = player.position.y;

        // With friendlyFire on, the shot always fires; with it off, it fires only when the forward
        // ray does not first hit an Enemy-tagged object.
        if ((!friendlyFire && !CheckFriendlyFire(instantiationPos)) || friendlyFire)
        {
            ShootAnim();
            var newShot = Instantiate(shotPrefab, instantiationPos + transform.forward * 1.5f, transform.rotation) as GameObject;
            GuardDroneShot shotScript = newShot.GetComponent<GuardDroneShot>();
            shotScript.initiator = gameObject;


            if (newShot == null)
            {
                Debug.Log("Shot is missing");
            }
            newShot.transform.SetParent(transform.parent);
        }

        myState = DroneState.ARMED;
    }

    public virtual void ShootAnim()
    {

    }

    private bool CheckFriendlyFire(Vector3 startPos)
    {
        RaycastHit hit;
        if ((Physics.Raycast(startPos, transform.forward, out hit)) && (hit.transform.tag == "Enemy"))
        {
            Debug.DrawLine(startPos, hit.point, Color.yellow, 5f);
            return true;
        }
        return false;
    }

    public bool CheckForPlayerTransform()
    {
        if (player != null)
            return true;

        GameObject playerObject = GameObject.FindGameObjectWithTag("Player");
        if (playerObject != null)
        {
            player = playerObject.transform;
            return true;
        }
        return false;
    }

    private void ShootRay()
    {
        if (myState == DroneState.SHOOTING)
        {
            if (!lineRenderer.enabled)
            {
                lineRenderer.enabled = true;
            }

            ray.origin = origin.transform.position;
            ray.direction = transform.forward;
            Debug.DrawRay(ray.origin, ray.direction * rayLength, Color.red);

            lineRenderer.enabled = true;
            lineRenderer.SetPosition(0, origin.position);

            RaycastHit hit;
            if (Physics.Raycast(ray.origin, ray.direction, out hit, rayLength))
            {
                lineRenderer.SetPosition(1, hit.point);
            }
            else
            {
                lineRenderer.SetPosition(1, origin.position + (transform.forward * rayLength));
            }
        }
    }
}
