/*
 * Owns the per-game stat models (water, both characters' health, the glider manager and the
 * inventory manager) and routes item effects and game-over signals between them and the game
 * master. PrepareForGame builds them all and must run after the six Temp inventory properties are
 * set; LoadGame then fills them from SaveFile.current, and Reset tears them down and nulls the
 * references. Item changes come in through CalculateInventoryImpact, which applies each nonzero
 * item stat for an added item and its negation for a removed one. The health and water models call
 * StartGameOver and Resurrect back, passing themselves as the key.
 */
using UnityEngine;
using System;

/// <summary>
/// Where all the fun stats for the game live!
/// </summary>
public class StatsManager : GameStatusListener
{
    public enum MainCharacters { FRANCISCO, AMELIA, GLIDER };
    public enum StatOperator { SMALLER, BIGGER, MAX };
    public enum Persons { NONE, DIEGO };

    // I LIVE HERE!
    private WaterManagerModel _waterManager;
    private HealthManagerModel _healthFrancisco;
    private HealthManagerModel _healthAmelia;
    private GliderManager _gliderManager;

    private Persons _currentEscort;

    private InventoryManager _inventoryManager;

    /// <summary>
    /// Raised with the signed change from one added or removed item, not with the running total.
    /// </summary>
    public event EventHandler<FloatEventArgs> SpeedChanged;

    //Walking speed of the carried items, kept for the player of every new desert
    public float SpeedImpact { get; private set; }

    public StatsManager(IGameMasterModel gameMasterModel)
    {
        this.gameMasterModel = gameMasterModel;
        SetupGameStatusListener(gameMasterModel);
    }

    /// <summary>
    /// Filled from outside before PrepareForGame, which copies them into the new InventoryManager.
    /// </summary>
    public Inventory TempGliderWingInv { get; set; }
    public Inventory TempGliderNetInv { get; set; }
    public Inventory TempGliderBodyInv { get; set; }
    public Inventory TempMainInv { get; set; }
    public Inventory TempAmeliaInv { get; set; }
    public Inventory TempFranciscoInv { get; set; }

    ~StatsManager()
    {
        TearDownGameStatusListener();
    }

    public override void SetupNewGame()
    {
        // Needs PrepareForGame first, because _gliderManager is only created there.
        _gliderManager.SetupNewGame();
    }

    public override void PrepareForGame()
    {
        // The water view is added as a component on the shared scripts object and handed to the
        // new model.
        _waterManager = new WaterManagerModel(GetScripts.GetScriptsObject().AddComponent<WaterManagerView>());

        // Amelia starts at 10 health with a max that items can raise to 30, Francisco at 15 up to
        // 45; each model creates its own view object.
        _healthAmelia = new HealthManagerModel(this, 10.0f, 30.0f, true);
        _healthFrancisco = new HealthManagerModel(this, 15.0f, 45.0f, true);

        _inventoryManager = new InventoryManager();
        // The inventories are assigned before PrepareForGame, which lists them and sizes the main
        // inventory.
        SetInventories(_inventoryManager);
        _inventoryManager.PrepareForGame();

        _gliderManager = new GliderManager(gameMasterModel);
        _gliderManager.PrepareGame();
    }

    private void SetInventories(InventoryManager im)
    {
        _inventoryManager.MainInventory = TempMainInv;
        _inventoryManager.GliderWingInventory = TempGliderWingInv;
        _inventoryManager.GliderBodyInventory = TempGliderBodyInv;
        _inventoryManager.GliderNetInventory = TempGliderNetInv;
        _inventoryManager.AmeliaInventory = TempAmeliaInv;
        _inventoryManager.FranciscoInventory = TempFranciscoInv;
    }


    public override void LoadGame(){
        // Requires PrepareForGame to have built every manager. Inventories load before health, and
        // the CurrentHealth setter clamps to the max at that moment, so a saved value above it is
        // cut down, and a saved 0 starts game over.
        base.LoadGame();
        _inventoryManager.AmeliaInventory.LoadInventory(SaveFile.current.AmeliaInventory);
        _inventoryManager.FranciscoInventory.LoadInventory(SaveFile.current.FranciscoInventory);
        _inventoryManager.GliderBodyInventory.LoadInventory(SaveFile.current.GliderBodyInventory);
        _inventoryManager.GliderNetInventory.LoadInventory(SaveFile.current.GliderNetInventory);
        _inventoryManager.GliderWingInventory.LoadInventory(SaveFile.current.GliderWingInventory);
        _inventoryManager.MainInventory.LoadInventory(SaveFile.current.MainInventory);

        _healthFrancisco.CurrentHealth = SaveFile.current.HealthFrancisco;
        _healthAmelia.CurrentHealth = SaveFile.current.HealthAmelia;
        _gliderManager.GliderHealth.CurrentHealth = SaveFile.current.HealthGlider;

        // Key carries the fracture flag and Value the sickness flag; SetSickness(true) on a human,
        // non-immune model that was not already sick starts the drain coroutine.
        _healthFrancisco.SetFracture(CheckSaveFile.FractureSick(SaveFile.current.FractureSickFrancisco).Key);
        _healthFrancisco.SetSickness(CheckSaveFile.FractureSick(SaveFile.current.FractureSickFrancisco).Value);

        _healthAmelia.SetFracture(CheckSaveFile.FractureSick(SaveFile.current.FractureSickAmelia).Key);
        _healthAmelia.SetSickness(CheckSaveFile.FractureSick(SaveFile.current.FractureSickAmelia).Value);

        // This setter only caps at max water; it raises no change event and runs no game-over
        // check.
        _waterManager.CurrentWater = SaveFile.current.CurrentWater;
    }

    public override void Reset()
    {
        // Must follow PrepareForGame and run once per game, since every model reference is nulled
        // after its own Reset.
        _waterManager.Reset();
        _waterManager = null;
        _healthAmelia.Reset();
        _healthAmelia = null;
        _healthFrancisco.Reset();
        _healthFrancisco = null;

        // Runs after the health and water models are nulled, so any removal effects that reach
        // CalculateInventoryImpact while clearing skip those models.
        _inventoryManager.Reset();
        _inventoryManager = null;

        _gliderManager.Reset();
        _gliderManager = null;
    }

    //Will call "Game Master" Methods, when health or water reaches 0

    public void StartGameOver(IManager manager){
        // The source is matched by reference: the glider's health only downs the glider, either
        // character's health or the water ends the game, and any other manager is ignored.
        if (manager == _gliderManager.GliderHealth){
            gameMasterModel.GliderDied();
        }else if (manager == _healthAmelia){
            gameMasterModel.StartGameOver(GameMasterModel.GameOverReason.AMELIA);
        }else if (manager == _healthFrancisco){
            gameMasterModel.StartGameOver(GameMasterModel.GameOverReason.FRANCISCO);
        }else if (manager == _waterManager){
            gameMasterModel.StartGameOver(GameMasterModel.GameOverReason.WATER);
        }
    }

    //When the glider gets resurrected, the game master gets informed
    public void Resurrect(IManager manager){
        // Only the glider's revival is reported; a character coming back above 0 is not.
        if (manager == _gliderManager.GliderHealth){
            gameMasterModel.GliderHealed();
        }
    }

    //Getter and Setter
    public WaterManagerModel WaterManager
    {
        get { return _waterManager; }
        set { _waterManager = value; }
    }

    public HealthManagerModel HealthFrancisco
    {
        get { return _healthFrancisco; }
    }

    public HealthManagerModel HealthAmelia
    {
        get { return _healthAmelia; }
    }

    public bool HasFracture()
    {
        // The glider's health model is not part of this check.
        if (_healthAmelia.HasFracture || _healthFrancisco.HasFracture)
        {
            return true;
        }

        return false;
    }

    public bool IsSick()
    {
        if (_healthAmelia.IsSick || _healthFrancisco.IsSick)
        {
            return true;
        }

        return false;
    }

    public HealthManagerModel HealthGlider
    {
        get { return _gliderManager.GliderHealth; }
    }

    public GliderManager GliderManager
    {
        get { return _gliderManager; }
    }

    //Escort Getter
    public Persons Escort
    {
        get { return _currentEscort; }
    }

    public InventoryManager InventoryManager{
        get { return _inventoryManager; }
    }

    //Change Inventory is the only method which is accepted to be public stats modifying method -> forces stats manager to know every ui / monobehavior which could also change stats
    public void CalculateInventoryImpact(Inventory inv, Item item, bool newItem){

        //For every Item / Inventory there will accept a new if statement!
        if (item.inventoryRows != 0){
            // Row items resize the main inventory, whichever inventory the item went into.
            ChangeInventorySpace(_inventoryManager, item, newItem);
        }

        // Water containers raise or lower the max water; this is skipped once the water model is
        // gone.
        if (item.waterStorage != 0.0f && _waterManager != null){
            if (newItem){
                _waterManager.WaterContainersChanged(item.waterStorage);
            }else{
                _waterManager.WaterContainersChanged(-item.waterStorage);
            }
        }

        // Inventory belongs to which gameObject
        if (item.maxHealth != 0.0f){
            // Max-health items count only in the Amelia, Francisco or glider-wing inventory; e.g.
            // a +5 item placed in the main inventory changes no one's health.
            switch(inv.inventoryType)
            {
                case Inventory.InventoryType.AMELIA:
                    ChangeMaxHealthInventory(_healthAmelia, item, newItem);
                    break;
                case Inventory.InventoryType.FRANCISCO:
                    ChangeMaxHealthInventory(_healthFrancisco, item, newItem);
                    break;
                case Inventory.InventoryType.GLIDER_WING:
                    ChangeMaxHealthInventory(_gliderManager.GliderHealth, item, newItem);
                    break;
                default: break;
            }
        }

        if (item.gliderNet != 0.0f)
        {
            ChangeNetRangeFromInventory(_gliderManager, item, newItem);
        }

        if (item.gliderSpeed != 0.0f)
        {
            ChangeGliderSpeedFromInventory(_gliderManager, item, newItem);
        }

        // The running total changes for every item before the event check; e.g. adding 0.2 and
        // then removing it returns SpeedImpact to 0.
        SpeedImpact += newItem ? item.speedImpact : -item.speedImpact;
        //Not while Reset empties the inventories: the desert's player would ask HasFracture of no health managers
        if (item.speedImpact != 0.0f && SpeedChanged != null && _healthAmelia != null){
            if (newItem){
                SpeedChanged(this, new FloatEventArgs(item.speedImpact));
            }else{
                SpeedChanged(this, new FloatEventArgs(-item.speedImpact));
            }
        }

        if (item.waterWastage != 0.0f && _waterManager != null){
            Debug.Log("Item: " + item);
            Debug.Log("WaterManager: " + WaterManager);

            // The view adds wastage as a percentage modifier; e.g. an item with 20 adds 0.2,
            // raising water use by 20%.
            _waterManager.WaterModified(newItem ? item.waterWastage : -item.waterWastage);

        }
    }

    //Glider sollte die Force der Netzschleuder verändern können -> So sieht es nach mehr progress aus
    private void ChangeNetRangeFromInventory(GliderManager manager, Item item, bool newItem)
    {
        // Each helper passes the item's value as is for an added item and negated for a removed
        // one, so an add and its matching remove cancel out.
        if (manager != null)
        {
            if (newItem)
            {
                manager.ChangeNetRange(item.gliderNet);
            }
            else
            {
                manager.ChangeNetRange(-item.gliderNet);
            }
        }
    }

    //Items can change the speed boost of the glider
    private void ChangeGliderSpeedFromInventory(GliderManager manager, Item item, bool newItem)
    {
        if (manager != null)
        {
            if (newItem)
            {
                manager.ChangeSpeedBoost(item.gliderSpeed);
            }
            else
            {
                manager.ChangeSpeedBoost(-item.gliderSpeed);
            }
        }
    }

    //There are several different operations to do on stats with an item depending on what the item costs and what the item changes! all of them are written down - Sou sollte why not stuff möglich sein
    private void ChangeMaxHealthInventory(HealthManagerModel manager, Item item, bool newItem){

        if (newItem) {
            if (manager != null)
            {
                // ChangeMaxHealth also moves current health by the same amount when max health was
                // below its cap; e.g. Amelia at max 10 gains +5 max and +5 health, and removing
                // the item takes 5 health back.
                manager.ChangeMaxHealth(item.maxHealth);
            }
                
        }else{
            if (manager != null)
            {

                manager.ChangeMaxHealth(-item.maxHealth);
            }
        }
    }

    private void ChangeInventorySpace(InventoryManager manager, Item item, bool newItem){
        if (newItem){
            manager.AddMainInventoryRows(item.inventoryRows);
        }else{
            manager.AddMainInventoryRows(-item.inventoryRows);
        }
    }

}
