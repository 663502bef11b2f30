/*
 * Moves this object by movementVector on every physics step and puts it back at the position
 * recorded in Awake whenever HandleGameStateAll is called. It registers with the game master model
 * in Awake and unregisters in OnDestroy.
 */
using UnityEngine;

public class CloudsEnding : GameStatusListenerMono
{
    public Vector3 movementVector;
    Vector3 startPosition;

    public void Awake()
    {
        SetupGameStatusListener(GetScripts.GetGameMasterModel());
        startPosition = transform.position;
    }

    public void OnDestroy()
    {
        TearDownGameStatusListener();
    }

    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if(transform.position != startPosition)
        {
            transform.position = startPosition;
        }
    }


    public void FixedUpdate()
    {
        transform.position += movementVector;
    }
}
