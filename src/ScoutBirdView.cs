/*
 * Plays the scout bird's scan when the UI bird button fires. The bird starts invisible with its
 * collider off. StartScan triggers the animation, fades the materials in over half a second and
 * enables the collider; EndAnimation fades the bird out and resets it. OnCanStartScan reports
 * false when a scan starts and true when it ends. Outside the map and tutorial states, both the
 * animation and the fades are frozen.
 */
using System;
using System.Collections;
using UnityEngine;

public class ScoutBirdView : GameStatusListenerMono
{
    #region Members
    public static event EventHandler<BoolEventArgs> OnCanStartScan;
    /// <summary>
    /// isActive follows the game state; isPlaying is true from StartScan until Deactivate and
    /// blocks overlapping scans.
    /// </summary>
    private bool isActive;
    private bool isPlaying;

    Animator myAnimator;
    Collider myCollider;
    SkinnedMeshRenderer myRenderer;


    #endregion

    // Use this for initialization
    public void Awake()
    {
        SetupGameStatusListener(GetScripts.GetGameMasterModel());
        DesertUI.OnBirdButton += StartScan;

        myRenderer = GetComponentInChildren<SkinnedMeshRenderer>();
        SetRendererColor(new Color(1, 1, 1, 0));

        myAnimator = GetComponent<Animator>();

        myCollider = GetComponentInChildren<Collider>();
        myCollider.enabled = false;
    }
    public void OnDisable()
    {
        SetRendererColor(new Color(1, 1, 1, 0));
        Deactivate();
    }
    public void OnDestroy()
    {
        TearDownGameStatusListener();
        DesertUI.OnBirdButton -= StartScan;
    }

    #region EVENTHANDLING

    public override void HandleGameStateAll(GameMasterModel.GameStates newState)
    {
        if (newState == GameMasterModel.GameStates.MAP || newState == GameMasterModel.GameStates.TUTORIAL)
        {
            isActive = true;

            if (isPlaying)
                ToggleAnimation(true);
        }
        else
        {
            isActive = false;

            if (isPlaying)
                ToggleAnimation(false);
        }
    }

    /// <summary>
    /// Playback mode freezes live animation and leaving it resumes, so setActive true means resume.
    /// </summary>
    void ToggleAnimation(bool setActive)
    {
        if (setActive)
        {
            myAnimator.StopPlayback();
        }
        else
        {
            myAnimator.StartPlayback();
        }
    }

    void StartScan()
    {
        if (!isPlaying)
        {
            isPlaying = true;
            myAnimator.SetTrigger("ScanTrigger");
            SendCanStartScanEvent(false);

            StopAllCoroutines();
            StartCoroutine(FadeTexture(true, 0.5f));

            myCollider.enabled = true;
        }
    }

    IEnumerator FadeTexture(bool fadeIn, float fadeTime)
    {
        float fadeCounter = 0;
        // Starting from the current alpha lets a fade begun mid-way continue from the bird's
        // present transparency.
        float startAlpha = myRenderer.material.color.a;
        float currentAlpha = startAlpha;
        float targetAlpha = 1; // fadeIn

        if (!fadeIn)
            targetAlpha = 0;

        while (fadeCounter < fadeTime)
        {

            // The counter advances only while active, so a fade pauses whenever the game leaves
            // the map states.
            if (isActive)
            {
                currentAlpha = Mathf.Lerp(startAlpha, targetAlpha, fadeCounter / fadeTime);
                SetRendererColor(new Color(1, 1, 1, currentAlpha));
                fadeCounter += Time.deltaTime;
            }
            yield return new WaitForEndOfFrame();
        }

        // The loop can stop short of the target, so the final alpha is set exactly.
        SetRendererColor(new Color(1, 1, 1, targetAlpha));
    }

    public void EndAnimation(float finishTime)
    {
        StartCoroutine(FadeTexture(false, finishTime));
        // The collider and scan flag reset immediately; only the fade-out runs over finishTime.
        Deactivate();
    }

    void SetRendererColor(Color newColor)
    {
        foreach (var element in myRenderer.materials)
        {
            element.color = newColor;
        }
    }

    void SendCanStartScanEvent(bool canStart)
    {
        if (OnCanStartScan != null)
            OnCanStartScan(this, new BoolEventArgs(canStart));
    }

    void Deactivate()
    {
        isPlaying = false;
        SendCanStartScanEvent(true);
        myCollider.enabled = false;
    }

    #endregion
}
