/*
 * While the game is in the map or tutorial state, hands the target's position to the movement
 * component every updateInterval seconds of physics time. The interval is reset to
 * baseUpdateInterval on each enable. It is not serialized, so it can change at runtime without
 * touching the inspector value.
 */
using System;
using UnityEngine;

public class TargetUpdater : GameStatusListenerMono
{
    [NonSerialized]
    public float updateInterval;
    public float baseUpdateInterval;
    public DesertPlayerMovement dpm;

    private bool isActive;
    public Transform target;

    private float updateCounter;

    // Use this for initialization
    public void Awake()
    {
        SetupGameStatusListener(GetScripts.GetGameMasterModel());
    }
    public void OnEnable()
    {
        updateInterval = baseUpdateInterval;
    }

    public void OnDestroy()
    {
        TearDownGameStatusListener();
    }

    #region EVENTHANDLING

    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.MAP || newState == GameMasterModel.GameStates.TUTORIAL)
            isActive = true;
        else
            isActive = false;
    }

    #endregion
    public virtual void FixedUpdate()
    {
        if (!isActive)
            return;

        // With a 0.5 interval and a 0.02 fixed step, the target is sent once the counter reaches
        // 0.5; the counter then restarts and is bumped straight away. The counter keeps its value
        // while inactive.
        if (updateInterval <= updateCounter)
        {
            UpdateTarget();
            updateCounter = 0;
        }

        updateCounter += Time.fixedDeltaTime;

    }
    public void UpdateTarget()
    {
        dpm.SetPosition(target.position);
    }
}
