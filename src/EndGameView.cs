/*
 * Plays the end-game story as a series of panels, each made of a diorama, a scrolling text UI and
 * a set of influence icons. On entering END_GAME a new EndGameModel computes the panel list. The
 * next button scrolls the text down until it is near the bottom and then advances, and after the
 * last panel the view fades to the end state. Hide resets and drops the model.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class EndGameView : Interface {
	public GameObject[] dioramas;
	public GameObject[] UIs;
	public GameObject skyBox;
	public float scrollAmount;
	public ScrollRect scrollRect;

	public GameObject[] influenceIcons;

	private int currentPanel;
	/// <summary>
	/// Key is the index into dioramas and UIs; Value lists indexes into influenceIcons and may be
	/// null.
	/// </summary>
	private KeyValuePair<int, int[]>[] panels;
	private EndGameModel model;


	public override void HandleGameStateAll(GameMasterModel.GameStates newState)
	{
		if(newState == GameMasterModel.GameStates.END_GAME)
			Show();
		else Hide();
	}

	public override void Show()
	{
		model = new EndGameModel(gameMasterModel);
		SetupPanels(model.CalculateScreens());
		base.Show();
	}

	public override void Hide()
	{
		if(model != null)
		{
			model.Reset();
			model = null;
		}
		
		HideAllPanels();
		base.Hide();
	}

	private void SetupPanels(KeyValuePair<int, int[]>[] newPanels)
	{
		currentPanel = 0;
		panels = newPanels;
		ShowNextPanel();
	}

	public void ButtonNextPanel()
	{
		// Vertical position 1 is the top and 0 the bottom. Example with scrollAmount 0.3: from
		// 0.35 one press scrolls to 0.05, and the next press advances.
		if (scrollRect.verticalNormalizedPosition <= 0.1)
		{
			ShowNextPanel();
		}
		else{
			ScrollButton();
		}
	}

	private void ShowNextPanel()
	{
		if(currentPanel >= panels.Length)
		{
			SetVoidDelegate(new FadeDelegateVoid[] {gameMasterModel.StartEnd});
			FadeAndChangeState(false);
			return;
		}

		ShowPanel(panels[currentPanel].Key);
		// currentPanel is advanced after ShowPanel, so SetIcons inside it still reads the pair
		// being shown.
		currentPanel++;
	}

	private void ShowPanel(int panelNumber)
	{
		HideAllPanels();
		skyBox.SetActive(true);
		dioramas[panelNumber].SetActive(true);
		UIs[panelNumber].SetActive(true);
		Transform child = UIs[panelNumber].transform.GetChild(0);
		// The scroll rect is replaced by the one on the first child of the new panel's UI, so that
		// child must carry a ScrollRect; it starts at the top.
		scrollRect = child.GetComponent<ScrollRect>();
		scrollRect.verticalNormalizedPosition = 1;

		SetIcons();
	}

	private void SetIcons()
	{
		//Set the indexes to true
		if(panels[currentPanel].Value != null)
		{
			foreach(int i in panels[currentPanel].Value)
			{
				influenceIcons[i].SetActive(true);
			}
		}
	}

	private void HideAllPanels()
	{
		skyBox.SetActive(false);
		foreach (GameObject obj in dioramas)
		{
			obj.SetActive(false);
		}
		foreach (GameObject obj in UIs)
		{
			obj.SetActive(false);
		}
        foreach (GameObject obj in influenceIcons)
        {
            obj.SetActive(false);
        }
	}

	public void ScrollButton()
	{
		// Clamped at 0 so repeated presses stop at the bottom.
		scrollRect.verticalNormalizedPosition = Mathf.Max(0, scrollRect.verticalNormalizedPosition - scrollAmount);
		Debug.Log("Scroll position: " + scrollRect.verticalNormalizedPosition);
	}
}
