/*
 * Central state machine for the game. Public Start and Stop methods check the current GameStates
 * value, move to a new state through ChangeState and ask the view to build or tear down scenes.
 * Every state change raises GameStateChangedEvent, confirms CanSwitchState and reports the screen
 * to analytics. Separate reset, prepare, new-game and load events let listeners react to
 * whole-game transitions. It also owns the stats manager, both databases, the quest log and the
 * generation manager, tracks play time, and writes saves through SaveFile and SaveLoad.
 */
using UnityEngine;
using System;

public class GameMasterModel : IGameMasterModel
{
    //vars

    private GameOverReason _gameOverCause;

    private IGameMasterView view;
    private StatsManager _statsManager;
    private ItemDatabase _itemDataBase;
    private QuestDatabase _questDatabase;

    private GameStates _gameState = GameStates.NONE;
    /// <summary>
    /// Each overlay keeps its own saved state. Pausing inside the inventory returns there on
    /// StopPause, and closing the inventory then returns to the state it was opened from.
    /// </summary>
    private GameStates stateBeforePause;
    private GameStates stateBeforeInventory;
    private GameStates stateBeforeTutorial; //is not saved in the file but can be recognized when IsTutorial is set

    #region events
    public event EventHandler<GameStateEventArgs> GameStateChangedEvent;
    public event Action ResetGameEvent;
    public event Action PrepareGameEvent;
    public event Action StartNewGameEvent;
    public event Action LoadGameEvent;
    /// <summary>
    /// This event is static, so its subscribers are shared by every instance and stay attached when
    /// a new model is constructed.
    /// </summary>
    public static event Action OnGliderDied;
    #endregion

    #region properties
    public GenerationManager GenerationManager { get; private set; }
    public Questlog QuestLog { get; private set; }
    public CityManagerModel CityManager { get; private set; }
    public bool IsTutorial { get; private set; }
    public bool IsDeportation { get; private set; }

    /// <summary>
    /// Cleared by RegisterForStateChange and set again by the next ChangeState. Game over and
    /// glider death act immediately only while this is true.
    /// </summary>
    public bool CanSwitchState { get; private set; }
    #endregion


	/// <summary>
	/// Builds the stats manager and starts JSON loading before SetUpGame creates the generation
	/// manager, databases and quest log, then opens an analytics session. NeverSleep keeps the
	/// device display on while the game runs.
	/// </summary>
	public GameMasterModel (IGameMasterView view) 
	{
        Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        this.view = view;
        _statsManager = new StatsManager(this);
        JsonGetter.StartUp();
        //questlog is created in SetUpGame()
        SetUpGame();

        CydaNix.AnalyticsCommon.startSession();
        Debug.LogWarning("New GMM");
    }

    #region game management

    public void CreateItemDataBase()
    {
        _itemDataBase = new ItemDatabase();
        view.CreateItemDatabase(_itemDataBase);
    }
    public void CreateQuestDatabase()
    {
        _questDatabase = new QuestDatabase(this);
        _questDatabase.Load();
    }

    /// <summary>
    /// Only the first call creates the city manager, so the CityView passed on later calls is
    /// ignored.
    /// </summary>
    public CityManagerModel CreateCityManager(CityView cv)
    {
        if(CityManager == null)
        {
            this.CityManager = new CityManagerModel(this, cv);
        }
        return CityManager;
    }

    /// <summary>
    /// Each call rebuilds the generation manager and both databases, but an existing quest log is
    /// kept.
    /// </summary>
    public void SetUpGame()
    {
        GenerationManager = new GenerationManager(this);
        CreateItemDataBase();
        CreateQuestDatabase();

        if (QuestLog == null)
        {
            QuestLog = new Questlog(this);
        }
    }

    /// <summary>
    /// Blocks immediate game-over and glider-death switches until the next ChangeState; see
    /// StartGameOver and GliderDied.
    /// </summary>
    public void RegisterForStateChange()
    {
        CanSwitchState = false;
    }
    private void ConfirmStateChange()
    {
        CanSwitchState = true;
    }

    #endregion


    #region menu
    /// <summary>
    /// The state is stored before the event fires, so handlers reading GameState already see the
    /// new value. CanSwitchState is confirmed only after all handlers have run.
    /// </summary>
    private void ChangeState(GameStates newState)
    {
        _gameState = newState;
        SendGameStateChangedEvent(_gameState);
        ConfirmStateChange();
        CydaNix.AnalyticsCommon.GUAScreenHit(_gameState);
    }

    /**Player started game.*/
    public void StartSplash()
    {
        if(_gameState == GameStates.NONE)
        {
            ChangeState(GameStates.SPLASH);
        }
    }
    /**Player navigates to main menu.*/
    public void StartMainMenu()
    {
        // Does nothing from NONE or MAINMENU. From SPLASH or INTRO it only switches state. From
        // any other state it first clears flags, resets the view and raises ResetGameEvent.
        if(_gameState != GameStates.NONE && _gameState != GameStates.MAINMENU)
        {
            if(_gameState != GameStates.SPLASH && _gameState != GameStates.INTRO)
            {
                Reset();
                view.Reset();
                ResetGame();
            }

            ChangeState(GameStates.MAINMENU);
        }
    }

    public void StartTutorial(bool isNewGame)
    {
        // A new game goes back to INTRO after the tutorial; otherwise the state the tutorial was
        // opened from is remembered. Listeners get PrepareGameEvent before the tutorial scene is
        // created.
        if (_gameState == GameStates.INTRO || _gameState == GameStates.MAINMENU)
        {
            if (isNewGame)
            {
                this.stateBeforeTutorial = GameStates.INTRO;
            }
            else
            {
                this.stateBeforeTutorial = _gameState;
            }
            PlayerPrefs.SetString("Tutorial", "true");
            IsTutorial = true;
            PrepareGame();
            CreateTutorial();
            ChangeState(GameStates.TUTORIAL);
        }
    }

    public void StopTutorial()
    {
        if (_gameState == GameStates.TUTORIAL)
        {
            view.StopTutorial();
        }
    }

    public void ContinueAfterTutorial()
    {
        IsTutorial = false;
        // INTRO means the tutorial came before a new game, so everything is reset and StartGame
        // runs. StartGame proceeds only from MAINMENU or TUTORIAL.
        if (stateBeforeTutorial == GameStates.INTRO)
        {
            Reset();
            view.Reset();
            ResetGame();
            StartGame();
        }
        else
        {
            StartMainMenu();
        }
    }
    #endregion


    #region intro
    /**Player skips Intro.*/
    public void StartGame()
    {
        if(_gameState == GameStates.MAINMENU || _gameState == GameStates.TUTORIAL)
        {
            // Play time restarts here. SaveGame adds the time elapsed since playthroughLastUpdate.
            PlaythroughTime = 0;
            playthroughLastUpdate = Time.time;
            //Start the actual Game
            ChangeState(GameStates.INTRO);
        }
    }

    public void StartGliderGame()
    {
        if (_gameState == GameStates.PRE_GLIDER)
        {
            CreateGliderGame();
            ChangeState(GameStates.GLIDER);
        }
    }    

    /// <summary>
    /// There is no state check. The game returns to MAP, or to TUTORIAL during the tutorial, and is
    /// saved as loadable.
    /// </summary>
    public void OnGliderStopped()
    {
        if (!IsTutorial)
        {
            ChangeState(GameStates.MAP);
        }
        else
        {
            ChangeState(GameStates.TUTORIAL);
        }
        SaveGame(true);
    }

    public void StopGliderGame()
    {
        if(_gameState == GameStates.GLIDER || _gameState == GameStates.PRE_GLIDER)
        {
           HideSecondaryMap();
        }
    }

    public void StartDesert(GenerationManager.DesertType desertType)
    {
        if(_gameState == GameStates.INTRO 
            || _gameState == GameStates.CITY
            || _gameState == GameStates.TUTORIAL)
        {
            // Coming from INTRO or TUTORIAL starts a fresh game: listeners get PrepareGameEvent
            // and then StartNewGameEvent before the desert is built.
            if(_gameState == GameStates.INTRO || _gameState == GameStates.TUTORIAL)
            {
                view.ActivateMainCamera();
                PrepareGame();
                StartNewGame();
            }

            // After a deportation, the view is reset instead of a new desert being built, and the
            // desert number stays the same. Otherwise the number rises by one, for example from 2
            // to 3, before the desert is created.
            if(IsDeportation)
            {
                view.ResetOnDeportation();
                IsDeportation = false;
            }
            else
            {
                GenerationManager.CurrentDesertType = desertType;
                GenerationManager.CurrentDesertNumber++;
                CreateDesert();
            }

            ChangeState(GameStates.MAP);
            SaveGame(true);
        }
    }
    #endregion


    #region pause
    /**Player pauses game.*/
    public void StartPause()
    {
        // GLIDER can be paused, but the inventory cannot be opened from it.
        if (_gameState == GameStates.MAP
            || _gameState == GameStates.CITY
            || _gameState == GameStates.EVENT
            || _gameState == GameStates.GLIDER
            || _gameState == GameStates.INVENTORY
            || _gameState == GameStates.TUTORIAL)
        {
            stateBeforePause = _gameState;
            ChangeState(GameStates.PAUSE);
        }
    }

    public void StopPause()
    {
        if (_gameState == GameStates.PAUSE)
        {
            ChangeState(stateBeforePause);
        }
    }
    #endregion

    #region inventory
    /**Player open inventory.*/
    public void StartInventory()
    {
        if(_gameState == GameStates.MAP
            || _gameState == GameStates.CITY
            || _gameState == GameStates.EVENT
            || _gameState == GameStates.TUTORIAL)
        {
            stateBeforeInventory = _gameState;
            ChangeState(GameStates.INVENTORY);
        }
    }

    public void StopInventory()
    {
        if(_gameState == GameStates.INVENTORY)
        {
            ChangeState(stateBeforeInventory);
        }
    }
    #endregion
    /**Player comes to an event.*/
    #region inner-desert-breaks
    public void StartDesertEvent()
    {
        if(_gameState == GameStates.MAP
            || _gameState == GameStates.TUTORIAL)
        {
            ChangeState(GameStates.EVENT);
        }
    }

    /**Player finishes desert break.*/
    public void StopDesertBreak()
    {
        if(_gameState == GameStates.EVENT || _gameState == GameStates.PRE_GLIDER)
        {
            // While a game over is pending, closing the event completes the game over instead of
            // returning to play.
            if(!GameOverFlag)
            {
                if(_gameState == GameStates.PRE_GLIDER)
                {//Only during transition the ChangeScreen will not be called.
                    SaveGame(true);
                }

                if (IsTutorial)
                {
                    ChangeState(GameStates.TUTORIAL);
                }
                else
                {
                    ChangeState(GameStates.MAP);
                }
            }
            else
            {//Game is over, the GameOverDisplay has been shown, now the actual GameOver has to be called.
                ConfirmStateChange();
                FinishGameOver();
            }
        }
    }

    /**Player loses.*/
    public void StartGameOver(GameOverReason cause)
    {
        // Tutorial runs never reach game over.
        if (IsTutorial)
        {
            return;
        }
        _gameOverCause = cause;
        // The save happens before GameOverFlag is set, because SaveGame skips writing while the
        // flag is true. Passing false marks the save as not continuable.
        SaveGame(false);
        GameOverFlag = true;
        SendGameOverLog(_gameOverCause);

        // Inside an event, or while switching is blocked, the flag stays set and StopDesertBreak
        // finishes the game over later.
        if (_gameState != GameStates.EVENT && CanSwitchState)
        {
            FinishGameOver();
        }
    }

    private void FinishGameOver()
    {
        ChangeState(GameStates.GAMEOVER);
        // Cleared after the state change so later saves are written again.
        GameOverFlag = false;
    }

    private void SendGameOverLog(GameOverReason cause)
    {
        CydaNix.AnalyticsCommon.GUAGameOver(cause, GenerationManager.CurrentDesertNumber, (long)PlaythroughTime);
    }
    /**Player wins.*/
    public void StartEnd()
    {
        // Reachable from the win path (END_GAME) and from GAMEOVER.
        if(_gameState == GameStates.END_GAME || _gameState == GameStates.GAMEOVER)
        {
            view.ActivateMainCamera();
            ChangeState(GameStates.END);
        }
    }
    #endregion
    
    /**Player goes to useDialog to enter the glider.*/
    #region cities
    public void StartPreGlider()
    {
        if(_gameState == GameStates.MAP || _gameState == GameStates.TUTORIAL)
        {
            ChangeState(GameStates.PRE_GLIDER);
        }
    }

    public void StartCity()
    {
        // From desert 5 onward, cities are skipped unless the game is returning from deportation.
        // Example: CurrentDesertNumber 5 in MAP returns without any change.
        if(GenerationManager.CurrentDesertNumber >= 5 && _gameState != GameStates.DEPORTATION)
        {
            return;
        }

        if (_gameState == GameStates.MAP || _gameState == GameStates.DEPORTATION)
        {
            // From MAP, a city is prepared for the current desert number. From deportation, the
            // desert is reactivated and the city is loaded again.
            if(_gameState == GameStates.MAP)
            {
                CityManager.PrepareCity(GenerationManager.CurrentDesertNumber);
            }
            else
            {
                view.ActivateDesert();
                CityManager.LoadCity(GenerationManager.CurrentDesertNumber);
            }
            ChangeState(GameStates.CITY);
        }
    }
    
    #endregion

    #region continue last game
    public void ContinueGame()
    {
        if (_gameState == GameStates.MAINMENU)
        {
            view.ActivateMainCamera();
            PrepareGame();
            // LoadGame must run before play time is read, since it fills SaveFile.current from
            // storage.
            LoadGame();

            LoadDesert();

            PlaythroughTime = SaveFile.current.CurrentPlayTime;
            playthroughLastUpdate = Time.time;

            ChangeState(GameStates.MAP);
        }
    }

    /**Allow Observers to react to change in game state.*/
    private void SendGameStateChangedEvent(GameStates newState)
    {
        // With no subscribers, nothing is logged either.
        if (GameStateChangedEvent != null)
        {
            Debug.Log("New GameState: " + newState);
            GameStateChangedEvent(this, new GameStateEventArgs(newState));
        }
    }

    /**The handleGameStateChange methods of all observers will not be called, if the game is in a morphing
     * context and will therefore not react to specific changes.
     * 
     * This way initial calls are blocked as well. Additional events resolve this problem.
     * */
    private void ResetGame()
    {
        if (ResetGameEvent != null)
        {
            ResetGameEvent();
        }
    }

    private void PrepareGame()
    {
        if(PrepareGameEvent != null)
        {
            PrepareGameEvent();
        }
    }

    private void StartNewGame()
    {
        if(StartNewGameEvent != null)
        {
            StartNewGameEvent();
        }
    }

    private void LoadGame()
    {
        SaveLoad.Load();
        if (LoadGameEvent != null)
        {
            LoadGameEvent();
        }
    }
    #endregion

    /**To bwe called only in unit tests to simulate state changes in isolation.*/
    public void SetMockState(GameStates newState)
    {
        ChangeState(newState);
    }

    #region final stage
    public void StartFinalStage()
    {
        // Winning saves with canLoad false, so CanLoad reports false afterwards, and the run is
        // logged to analytics as WON before the desert is hidden.
        if(_gameState == GameStates.MAP)
        {
            SaveGame(false);
            SendGameOverLog(GameOverReason.WON);
            PrepareEndGame();
            ChangeState(GameStates.END_GAME);
        }
    }
    #endregion

    #region deportaion
    
    /// <summary>
    /// There is no state check, so deportation can start from any state. The flag makes the next
    /// StartDesert reset the view instead of building a new desert.
    /// </summary>
    public void StartDeportation()
    {
        IsDeportation = true;
        ChangeState(GameStates.DEPORTATION);
    }
    #endregion

    #region save and load

    public void SaveGame(bool canLoad)
    {
        // Tutorial progress is never saved, and its play time is not accumulated.
        if(IsTutorial)
        {
            return;
        }
        // Example: a last update at 100 s and a current time of 130 s add 30 s. Time is still
        // counted while GameOverFlag blocks the write.
        PlaythroughTime += Time.time - playthroughLastUpdate;
        playthroughLastUpdate = Time.time;

        if(!GameOverFlag)
        {
            if(SaveFile.current == null)
            {
                SaveFile.current = new SaveFile();
            }
            SaveFile.current.RecordCurrentState(this);
            // Read back by CanLoad; false marks a run that has ended.
            SaveFile.current.canLoad = canLoad;
            SaveLoad.Save();

            Debug.LogWarning("Saved game");
        }
    }
    #endregion
    #region properties
    public GameStates GameState
    {
        get
        {
            return _gameState;
        }
    }

    public StatsManager StatsManager
    {
        get
        {
            return _statsManager;
        }
    }

    public ItemDatabase ItemDataBase
    {
        get
        {
            return _itemDataBase;
        }
    }

    public QuestDatabase QuestDatabase
    {
        get
        {
            return _questDatabase;
        }
    }

    public GameOverReason GameOverCause
    {
        get
        {
            return _gameOverCause;
        }
    }

    private bool _gliderIsDead;
    public bool IsGliderDead
    {
        get
        {
            return _gliderIsDead;
        }
    }
    public bool GameOverFlag { get; private set; }

    public bool IsGliderComplete
    {
        get
        {
            return _statsManager.GliderManager.CheckIfCanFly();
        }
    }

    public float PlaythroughTime { get; private set; }
    float playthroughLastUpdate;

    #endregion

    public void GliderDied()
    {
        // The event fires only during a non-tutorial glider run while switching is allowed, but
        // the dead flag is set in every case.
        if(_gameState == GameStates.GLIDER && !IsTutorial && CanSwitchState)
        {
            if(OnGliderDied != null)
            {
                OnGliderDied();
            }
        }
        _gliderIsDead = true;
    }

    public void GliderHealed()
    {
        _gliderIsDead = false;
    }

    #region GovernmentScreen
    public enum GameOverReason
    {
        NONE,
        WATER,
        AMELIA,
        FRANCISCO,
        WON
    }

    /// <summary>
    /// Reads from storage on every call.
    /// </summary>
    public bool CanLoad()
    {
        SaveLoad.Load();
        if (SaveFile.current.canLoad)
            return true;
        return false;
    }

    /// <summary>
    /// Keeps the save file but sets canLoad to false, so CanLoad returns false afterwards.
    /// </summary>
    public void DeleteSave()
    {
        SaveLoad.Load();
        SaveFile.current.canLoad = false;
        SaveLoad.Save();
    }

    private void CreateDesert()
    {
        view.CreateDesert();
    }

    private void LoadDesert()
    {
        view.LoadDesert();
    }

    private void CreateGliderGame()
    {
        view.CreateGliderGame();
    }

    private void PrepareEndGame()
    {
        view.DeactivateDesert();
    }

    private void CreateTutorial()
    {
        view.CreateTutorial();
    }

    public void HideSecondaryMap()
    {
      view.DestroyGliderGame();
    }


    public enum GameStates
    {
        NONE,
        SPLASH,
        MAINMENU,
        INTRO,
        MAP,
        CITY,
        EVENT,
        GLIDER,
        PRE_GLIDER,
        INVENTORY,
        PAUSE,
        GAMEOVER,
        END,
        END_GAME,
        TUTORIAL,
        DEPORTATION
    };

    #endregion GovernmentScreen

    public void HideMapsCinematics()
    {
        view.DeactivateDesert();
        view.DeactivateGlider();

        view.DeactivateTutorial();
    }

    /// <summary>
    /// Clears only these three flags. The state, GameOverFlag and play time are left unchanged.
    /// </summary>
    private void Reset()
    {
        _gliderIsDead = false;
        IsTutorial = false;
        IsDeportation = false;
    }
}
