/*
 * Carries the new state to GameStateChangedEvent handlers; ChangeState creates one for each
 * change.
 */
using UnityEngine;
using System;

public class GameStateEventArgs : EventArgs
{
    public GameStateEventArgs(GameMasterModel.GameStates newState)
    {
        NewState = newState;
    }
    public GameMasterModel.GameStates NewState { get; set; }
}
