/*
 * Makes a bird take off when the Player enters its trigger and removes it when the game state
 * changes. Update raises animator layer 1 weight from 0 to 1 over lerpTime seconds, but only after
 * StartFlight is called.
 */
using UnityEngine;

public class BirdController : GameStatusListenerMono {

	
	private Animator animator;
	private float animatorBlend; 
	
	
	private float currentLerpTime;
	
	private float lerpTime = 1f;

	
	private bool lerpOK;
	
	// gamestatecheck
	private GameMasterModel.GameStates myGameState;

	// Use this for initialization
	public void Start () {
		animator = GetComponent<Animator>();
	}
	
	public void Awake() 
    {
        SetupGameStatusListener(GetScripts.GetGameMasterModel());
        // The setup call must come first, since it provides gameMasterModel.
        this.myGameState = this.gameMasterModel.GameState;
    }

    public void OnDestroy()
    {
        TearDownGameStatusListener();
    }
    
    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState != this.myGameState)
        {
            Destroy(gameObject);
        }
    }

	public void OnTriggerEnter (Collider other) {
	  	if (other.gameObject.tag == "Player"){
			animator.SetBool("StartToFly",true);
			// Removing the collider stops later entries from firing again.
			Destroy (collider);
		}
	}
	
	 void Update (){ 
		if(lerpOK == true){
			
			currentLerpTime += Time.deltaTime;
			// Clamping makes perc reach exactly 1, so the check below ends the ramp.
			if (currentLerpTime > lerpTime){
				currentLerpTime = lerpTime;
			}
			
			float perc = currentLerpTime/lerpTime;
			
			animatorBlend = Mathf.Lerp(0f, 1f, perc);
			
			animator.SetLayerWeight(1, animatorBlend );
			if(animatorBlend == 1f){
				lerpOK = false;
			}
		}
	}
	
	public void StartFlight(){
		lerpOK = true;
	}
}
