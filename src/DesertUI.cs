/*
 * Drives the overlay shown on the desert map and in the tutorial: water, traveller and glider
 * sliders, fracture and sickness icons, and a scout button. Entering MAP or TUTORIAL binds the
 * sliders and health events, and Hide unbinds them. Quests, hidden items, deportation, clouds
 * reaching the glider and the pause and inventory buttons each switch the game state by
 * registering one GameMasterModel start method and fading out.
 */
using UnityEngine;
using UnityEngine.UI;

public class DesertUI : Interface
{
    public WaterSlider waterSlider;
    public HealthSlider franciscoSlider;
    public HealthSlider ameliaSlider;
    public HealthSlider gliderSlider;
    public GameObject fractureFrancis;
    public GameObject sickFrancis;
    public GameObject fractureAmelia;
    public GameObject sickAmelia;
    public Button scoutButton;

    public static event System.Action OnBirdButton;

    public override void OnEnable()
    {
        base.OnEnable();
        // These static events are subscribed on enable and removed only in OnDestroy, so they stay
        // attached while the overlay is hidden or disabled.
        Quest.OnQuest += ShowEvent;
        HiddenItem.OnHiddenItem += ShowEvent;
        BorderPatrolModel.OnDeportation += ShowDeportation;
        CloudMovement.OnCloudToGlider += InitiatePreglider;
        ScoutBirdView.OnCanStartScan += OnToggleScoutButton;
    }

    public void OnDestroy()
    {
        Quest.OnQuest -= ShowEvent;
        HiddenItem.OnHiddenItem -= ShowEvent;
        BorderPatrolModel.OnDeportation -= ShowDeportation;
        CloudMovement.OnCloudToGlider -= InitiatePreglider;
        ScoutBirdView.OnCanStartScan -= OnToggleScoutButton;
    }

    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.MAP || newState == GameMasterModel.GameStates.TUTORIAL)
        {
            waterSlider.SetupListener(gameMasterModel.StatsManager.WaterManager);
            franciscoSlider.SetupListener(gameMasterModel.StatsManager.HealthFrancisco);
            ameliaSlider.SetupListener(gameMasterModel.StatsManager.HealthAmelia);
            gliderSlider.SetupListener(gameMasterModel.StatsManager.HealthGlider);

            // The health events are static and shared by both travellers, so one handler refreshes
            // the icons of both; Hide removes them.
            HealthManagerModel.FractureChangedEvent += ChangeFracture;
            HealthManagerModel.SickChangedEvent += ChangeSick;

            // Called once directly so the icons match the current state before any change event
            // arrives.
            ChangeFracture();
            ChangeSick();

            Show();
        }
        else
        {
            Hide();
        }
    }

    private void InitiatePreglider()
    {
        // The start method runs as the fade callback, so the state changes only after the
        // fade-out.
        SetVoidDelegate(new FadeDelegateVoid[] { gameMasterModel.StartPreGlider });
        FadeAndChangeState(false);
    }

    /// <summary>
    /// Shared by the quest and hidden item events; sender and arguments are ignored.
    /// </summary>
    public void ShowEvent(object sender, System.EventArgs e)
    {
        SetVoidDelegate(new FadeDelegateVoid[] { gameMasterModel.StartDesertEvent });
        FadeAndChangeState(false);
    }

    public void ShowDeportation()
    {
        SetVoidDelegate(new FadeDelegateVoid[] { gameMasterModel.StartDeportation });
        FadeAndChangeState(false);
    }

    public void Pause()
    {
        SetVoidDelegate(new FadeDelegateVoid[] { gameMasterModel.StartPause });
        FadeAndChangeState(false);
    }

    public void ButtonBird()
    {
        // Nothing happens if no listener is attached to OnBirdButton.
        if (OnBirdButton != null)
            OnBirdButton();
    }

    public override void Hide()
    {
        base.Hide();

        waterSlider.TeardownListener();
        franciscoSlider.TeardownListener();
        ameliaSlider.TeardownListener();
        gliderSlider.TeardownListener();

        HealthManagerModel.FractureChangedEvent -= ChangeFracture;
        HealthManagerModel.SickChangedEvent -= ChangeSick;
    }

    public void Inventory()
    {
        SetVoidDelegate(new FadeDelegateVoid[] { gameMasterModel.StartInventory });
        FadeAndChangeState(false);
    }

    public void ChangeFracture()
    {
        fractureAmelia.SetActive(gameMasterModel.StatsManager.HealthAmelia.HasFracture);
        fractureFrancis.SetActive(gameMasterModel.StatsManager.HealthFrancisco.HasFracture);
    }

    public void ChangeSick()
    {
        sickAmelia.SetActive(gameMasterModel.StatsManager.HealthAmelia.IsSick);
        sickFrancis.SetActive(gameMasterModel.StatsManager.HealthFrancisco.IsSick);
    }

    private void OnToggleScoutButton(object sender, BoolEventArgs boolEventArgs)
    {
        // The scout button follows the flag sent with the event: true enables it, false disables
        // it.
        scoutButton.interactable = boolEventArgs.myBool;
    }
}
