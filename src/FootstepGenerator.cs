/*
 * Spawns footprint prefabs at the left or right foot under one shared StepParent object. It also
 * clears those footprints when the game state changes. placeFootStep takes 0 for the left foot and
 * 1 for the right, and does nothing while activation is false.
 */
using UnityEngine;

public class FootstepGenerator : GameStatusListenerMono
{
    public bool activation;
	public GameObject footstep;
	public GameObject stepParent;
	public Transform parentTransform;
	public Transform leftFootTransform;
	public Transform rightFootTransform;

    private bool returnFromPause;

    /// <summary>
    /// EVENT, PAUSE, PRE_GLIDER and INVENTORY only mark a pause. Returning to MAP straight after
    /// one of them keeps the footprints. Every other new state destroys all footprints.
    /// </summary>
    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.EVENT ||
            newState == GameMasterModel.GameStates.PAUSE ||
            newState == GameMasterModel.GameStates.PRE_GLIDER ||
            newState == GameMasterModel.GameStates.INVENTORY)
        {
            returnFromPause = true;
        }
        else
        {
            if (returnFromPause && newState == GameMasterModel.GameStates.MAP)
            {
                returnFromPause = false;
                return;
            }
            // Destroys every child of StepParent, which means every footprint spawned by any
            // generator.
            for (int i = stepParent.transform.childCount - 1; i >= 0; i--)
                Destroy(stepParent.transform.GetChild(i).gameObject);

            returnFromPause = false;
        }
    }

    public void Start()
    {
        // The parent is looked up by name, so all generators share one StepParent. It is created
        // at the origin only if none exists yet.
        stepParent = GameObject.Find("StepParent");
        if (stepParent == null)
        {
            GameObject g = Instantiate(new GameObject(), Vector3.zero, Quaternion.identity) as GameObject;
            g.name = "StepParent";
            stepParent = g;
        }
        // Registers for state changes only after stepParent is set, because HandleGameStateAll
        // uses it. OnDestroy removes the registration.
        SetupGameStatusListener(GetScripts.GetGameMasterModel());
    }

    public void OnDestroy()
    {
        TearDownGameStatusListener();
    }

	public void placeFootStep( int leftright ){
		

		//Create footstep depending on which foot is used
		if( activation ){
			if (leftright == 0){	                
				// The footprint's rotation comes from parentTransform rather than the foot, so
				// prints follow the body's heading.
				GameObject footStep = Instantiate(footstep, leftFootTransform.position, parentTransform.rotation) as GameObject;			
				footStep.transform.parent = stepParent.transform;
			}
			
			else if(leftright == 1){
				GameObject footStep = Instantiate(footstep, rightFootTransform.position, parentTransform.rotation) as GameObject;				
				footStep.transform.parent = stepParent.transform;
			}
			
			else
				print ("Object has more than 2 feet?");


		}
	}
}
