/*
 * Tracks the party's water: a max raised by containers up to 200, and a current level that the
 * view drains and cloud collisions refill, with game over reported through the StatsManager at 0.
 * It listens for cloud harvesting only in the GLIDER state and raises OnWaterChanged after every
 * change except through the CurrentWater setter.
 */
using System;
using UnityEngine;

public class WaterManagerModel : GameStatusListener, IManager {
    public event Action OnWaterChanged;

    private StatsManager statsManager;

    private WaterManagerView view;

    //MaxWater and CurrentWater Amounts
    private float virtualMaxWater;
    private float _maxWater;
    private float _currentWater;
    private float _harvestCapability;

    public WaterManagerModel(WaterManagerView view){
        this.view = view;
        view.Setup(this);

        SetupGameStatusListener(GetScripts.GetGameMasterModel());
        // Looked up through the game master, so that model's StatsManager must already be
        // reachable when this is constructed.
        statsManager = GetScripts.GetGameMasterModel().StatsManager;

        virtualMaxWater = 100.0f;
        _maxWater = virtualMaxWater;
        _currentWater = _maxWater;

        if(OnWaterChanged != null)
            OnWaterChanged();

    }

    ~WaterManagerModel()
    {
        TearDownGameStatusListener();
    }

    public float MaxWater{
        get { return _maxWater; }
    }

    public float CurrentWater{
        get { return _currentWater; }
        set{
            _currentWater = Mathf.Min(_maxWater, value);
        }
    }

    public void WaterContainersChanged(float containerVolume){
        //GA Should just increase
        virtualMaxWater += containerVolume;

        // virtualMaxWater keeps the uncapped sum, so removing a container subtracts from the true
        // total; e.g. 100+80+60 shows 200, and dropping the 60 leaves 180.
        _maxWater = Math.Min(200.0f, virtualMaxWater);

        if (OnWaterChanged != null)
            OnWaterChanged();

        Debug.Log("Max Water: " + _maxWater + " Virtual max Water: " + virtualMaxWater);
    }

    public void ChangeCurrentWater(float amount){
        // Only the top is capped; each change that leaves the level at or below 0 reports game
        // over.
        _currentWater = Math.Min(_maxWater, _currentWater + amount);

        if (OnWaterChanged != null)
            OnWaterChanged();

        if (_currentWater <= 0.0f){
            statsManager.StartGameOver(this);
        }
    }

    public void StartWalking(){
        view.IsWalking = true;
    }

    public void StopWalking(){
        view.IsWalking = false;
    }

    public void Reset(){
        view.Reset();
        view = null;
        TearDownGameStatusListener();
        // Unsubscribed here as well, because a reset can happen while GLIDER is still active.
        CloudHarvest.OnCloudCollision -= HarvestWater;
    }

    public void WaterModified(float amount){
        view.WaterModified(amount);
    }

    //Custom Event for harvesting water
    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.GLIDER)
        {
            CloudHarvest.OnCloudCollision += HarvestWater;
        }//### wichtiges event unsubscriben
        else
        {
            CloudHarvest.OnCloudCollision -= HarvestWater;
        }
    }

    private void HarvestWater()
    {
        // Each cloud collision adds 0.02 water, capped at the max.
        ChangeCurrentWater(0.02f);
        if (OnWaterChanged != null)
            OnWaterChanged();
    }


}
