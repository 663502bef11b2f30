/*
 * Player movement in the desert. A click that is not over UI is raycast into the world, and the
 * hit point becomes the path target and marker position. Once a path comes back without error,
 * water use for walking starts and the marker appears. Each fixed step the glider trails the
 * player once it is more than 6 units away. Fracture changes trigger CalculateSpeed. Subscriptions
 * made in OnEnable are removed in OnDisable.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DesertPlayerController : DesertPlayerMovement
{

    public Transform gliderTransform;
    public Vector3 gliderStartPos;
    public Animator gliderAnimation;

    public Transform ameliaTransform;
    public Vector3 ameliaStartPos;

    private EventSystem eventSystem;

    public override void OnEnable()
    {
        base.OnEnable();
        if (eventSystem == null)
        {
            eventSystem = GetScripts.GetEventSystem();
        }
        InputManager.OnDesertClick += SetPositionMouse;
        HealthManagerModel.FractureChangedEvent += CalculateSpeed;
        // The glider turns to face the player whenever this component is enabled.
        gliderTransform.LookAt(transform.position);
    }

    public override void OnDisable()
    {
        base.OnDisable();
        InputManager.OnDesertClick -= SetPositionMouse;
        HealthManagerModel.FractureChangedEvent -= CalculateSpeed;
    }

    public override void OnPathComplete(Pathfinding.Path p)
    {
        base.OnPathComplete(p);
        if (!p.error)
        {
            gameMasterModel.StatsManager.WaterManager.StartWalking();
            // The marker is placed only after a successful path, using the position stored at
            // click time.
            targetMarker.transform.position = targetMarkerPos;
            SetMarkerActive(true);
        }
    }

    public void SetPositionMouse()
    {
        //Raycast to updated position
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;
        // The raycast reaches at most 300 units. Hits on UI are discarded below, before any
        // destination is set.
        if (Physics.Raycast(ray, out hit, 300))
        {
            if (eventSystem.IsPointerOverGameObject())
            {
                return;
            }
            SetPosition(hit.point);

            targetMarkerPos = hit.point;
            // The marker height is fixed at 0.5 whatever the ground height is.
            targetMarkerPos.y = 0.5f;
        }
    }

    public override void StopWalking()
    {
        base.StopWalking();
        // StopWalking can run when the stats or water manager is missing, so both are checked
        // before use.
        if (gameMasterModel.StatsManager != null && gameMasterModel.StatsManager.WaterManager != null)
            gameMasterModel.StatsManager.WaterManager.StopWalking();
    }

    public override void FixedUpdate()
    {
        base.FixedUpdate();
        Vector3 dtGliderPos = transform.position - gliderTransform.position;
        float sqrMag = dtGliderPos.sqrMagnitude;
        // The squared distance is compared with 6², which is 36, to avoid a square root. Within 6
        // units the glider stops its walking animation and stays where it is.
        float sqrPlayerDist = Mathf.Pow(6, 2);
        if (sqrMag <= sqrPlayerDist)
        {
            if (gliderAnimation.GetBool("isWalking"))
                gliderAnimation.SetBool("isWalking", false);
            return;
        }

        if (!gliderAnimation.GetBool("isWalking"))
            gliderAnimation.SetBool("isWalking", true);

        // Each fixed step, the glider moves a share of the remaining distance, equal to
        // fixedDeltaTime, toward a point 2 units below the player.
        gliderTransform.position = Vector3.Slerp(gliderTransform.position, (transform.position + (Vector3.down * 2)), Time.fixedDeltaTime);
        gliderTransform.LookAt(transform.position);
    }

    public void SetStartPositions()
    {
        // The start positions are offsets in this object's local space, converted to world space.
        ameliaTransform.position = this.transform.TransformPoint(ameliaStartPos);
        gliderTransform.position = this.transform.TransformPoint(gliderStartPos);
    }
}
