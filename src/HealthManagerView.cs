/*
 * Runs the sickness drain for one HealthManagerModel. StartSickness launches a coroutine that
 * takes 0.01 health every 0.1 seconds while the model stays sick, draining only in the MAP state.
 * Reset stops it and destroys the host object.
 */
using System.Collections;
using UnityEngine;

public class HealthManagerView : GameStatusListenerMono
{
    private HealthManagerModel model;

    //Sickness property
    private bool sicknessActive;
    IEnumerator sickCoroutine;

    public void SetModel(HealthManagerModel myModel)
    {
        model = myModel;
    }

    public void OnEnable()
    {
        SetupGameStatusListener(GetScripts.GetGameMasterModel());
    }

    public void OnDisable()
    {
        TearDownGameStatusListener();
    }

    //Reset-Stuff
    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.MAP)
        {
            sicknessActive = true;
        }
        else
        {
            sicknessActive = false;
        }
    }

    public override void Reset()
    {
        if (sickCoroutine != null)
        {
            StopCoroutine(sickCoroutine);
        }

        Destroy(this.gameObject);
    }

    public void StartSickness()
    {
        // The coroutine is kept so that Reset can stop it.
        sickCoroutine = SicknessCounter();
        StartCoroutine(sickCoroutine);
    }

    IEnumerator SicknessCounter()
    {
        // Checked once per tick, so the loop ends on the first tick after sickness clears; on the
        // map it drains about 0.1 health per second.
        while (model.IsSick)
        {
            if (sicknessActive)
            {
                model.ChangeCurrentHealth(-0.01f);
            }

            yield return new WaitForSeconds(0.1f);
        }

        sickCoroutine = null;
    }

}
