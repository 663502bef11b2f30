/*
 * Lets a drone's pathfinding act only on the map or while gliding outside the tutorial, checked at
 * Awake and again on each state change. Awake also starts its sound, and while enabled the drone
 * moves to layer 15 when the glider screen raises its land event.
 */
using UnityEngine;

public class DroneAStar : AStarController {

    public AudioClip myAudio;

    [System.NonSerialized]
    public bool isMoving;

    public virtual void Awake(){
        Setup();

        // && binds before ||, so MAP enables acting even during the tutorial.
        if (gameMasterModel.GameState == GameMasterModel.GameStates.GLIDER && !gameMasterModel.IsTutorial || gameMasterModel.GameState == GameMasterModel.GameStates.MAP){
            canAct = true;
        }else{
            canAct = false;
        }

        if (myAudio != null)
        {
            AudioManagerModel.Current.Play(myAudio, transform, AudioManagerModel.AudioType.SFX3D, true);
        }
    }

    public virtual void OnEnable(){
        GliderUIScreen.LandButtonEvent += ChangeLayer;
    }

    public virtual void OnDisable(){
        GliderUIScreen.LandButtonEvent -= ChangeLayer;
    }

    private void ChangeLayer(){
        gameObject.layer = 15;
    }

    public override void HandleGameStateAll(GameMasterModel.GameStates newState){
        if (newState == GameMasterModel.GameStates.GLIDER && !gameMasterModel.IsTutorial || newState == GameMasterModel.GameStates.MAP){
            canAct = true;
        }else{
            canAct = false;
        }
    }
}
