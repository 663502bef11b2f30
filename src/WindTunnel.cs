/*
 * Pushes the player's glider along this zone's forward axis while the glider stays inside the
 * trigger, but only during the glider game state. That state is read once at Awake and then
 * tracked through state changes.
 */
using UnityEngine;

public class WindTunnel : GameStatusListenerMono
{
    public float windForce;
    private bool isActive;

    public void Awake()
    {
        SetupGameStatusListener(GetScripts.GetGameMasterModel());

        if(gameMasterModel.GameState == GameMasterModel.GameStates.GLIDER)
        {
            isActive = true;
        }
    }

    public void OnDestroy()
    {
        TearDownGameStatusListener();
    }

    #region EVENTHANDLING

    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.GLIDER)
            isActive = true;
        else
            isActive = false;
    }

    #endregion

    public void OnTriggerStay(Collider other)
    {
        // Only a collider tagged Player whose object name contains Glider is pushed. The force
        // goes to the nearest Rigidbody up its hierarchy and is scaled by the frame time.
        if(other.gameObject.tag == "Player" && other.gameObject.name.Contains("Glider") && isActive)
        {
            Rigidbody otherBody = other.GetComponentInParent<Rigidbody>();

            otherBody.AddForce(transform.forward * windForce * Time.deltaTime, ForceMode.Force);
        }
    }

}
