/*
 * Drains the water model every frame in the MAP state, at a per-second rate rebuilt whenever
 * walking, the item modifier or the state changes: the generation's base wastage, plus 0.75 while
 * walking, scaled by the summed item modifier and floored at 0.
 */
using UnityEngine;

public class WaterManagerView : GameStatusListenerMono {
    private WaterManagerModel model;

    private bool isWasting;
    private bool _isWalking;

    private float waterModifier;
    private float waterUse;

    public void OnEnable(){
        // AddComponent runs OnEnable at once, so gameMasterModel is set before the model's
        // constructor calls Setup.
        gameMasterModel = GetScripts.GetGameMasterView().Model;
        SetupGameStatusListener(gameMasterModel);
    }

    public void OnDisable(){
        TearDownGameStatusListener();
    }


    public void Setup(WaterManagerModel waterManager){
        model = waterManager;
        HandleGameStateAll(gameMasterModel.GameState);
    }

    //Set State of the overworld is the game state of the game at the very beginning
    public override void HandleGameStateAll(GameMasterModel.GameStates newState) {
        if (newState == GameMasterModel.GameStates.MAP) {
            isWasting = true;
            UpdateWaterUse();
        }
        else {
            isWasting = false;
        }
    }

    public override void Reset(){
        Destroy(this);
    }

    public bool IsWalking {
        get { return _isWalking; }
        set {
            _isWalking = value;
            UpdateWaterUse();
        }
    }

    public void WaterModified(float amount){
        waterModifier += amount / 100.0f;
        UpdateWaterUse();
    }

    public void UpdateWaterUse() {
        waterUse = gameMasterModel.GenerationManager.CurrentWaterWastage();

        //Is walking 
        if (_isWalking){
            waterUse += 0.75f;
        }

        //calc Impact
        waterUse = waterUse + waterUse * waterModifier;

        // e.g. a base of 1 while walking gives 1.75, and a modifier of 0.2 makes it 2.1 per
        // second; a modifier below -1 would turn it negative.
        waterUse = Mathf.Max(waterUse, 0.0f);

    }

    // Update is called once per frame
    void Update() {
        if (isWasting) {
            model.ChangeCurrentWater(-waterUse * Time.deltaTime);
        }
    }
}
