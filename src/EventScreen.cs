/*
 * Shows a quest event or a hidden-item find, and lets the player choose among outcomes and take
 * items. Quest.OnQuest stores the current quest, and HiddenItem.OnHiddenItem switches the screen
 * to hidden-item mode. When the state becomes EVENT, ShowEvent builds one button for each outcome
 * whose condition is met. Otherwise it falls through to the hidden-item view. PlayerAnswer ends
 * the quest, saves, and shows the outcome text and any reward items in a temporary event
 * inventory. The take-items button is enabled only when the main inventory has room. Hide clears
 * all of this state, so every event starts fresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class EventScreen : Interface {

	//-------------------------------------------------------------------------------------------------------
	public Text textField;
	public Image eventPicture;

	public GameObject buttonOption;
	public GameObject buttonSpecial;
	public GameObject buttonEnd;
	public GameObject buttonTakeItems;

	public ScrollRect scrollRect;
	public GameObject scrollButton;
	public Scrollbar scrollBar;

	public Inventory eventInventory;
	public InventoryScreen inventoryScreen;

	public RectTransform containerRectTransform;
	public ContentSizeFitter containerSizeFitter;
	public VerticalLayoutGroup scrollVerticalLayout;

	private LayoutElement scrollLayoutElement;
	private RectTransform scrollRectTransform;
	private RectTransform parentRectTransform;

	/// <summary>
	/// Holds only the runtime clones for extra outcomes. The prefab-like buttons buttonOption and
	/// buttonSpecial are reused and never destroyed.
	/// </summary>
	private List<GameObject> buttonList = new List<GameObject>();

	/// <summary>
	/// Set by PrepareHiddenItem and cleared in Hide. While it is true, ShowEvent skips the quest
	/// text even if a quest is stored.
	/// </summary>
	private bool isHiddenEvent = false;
	HiddenItem myHiddenItem;

	private Quest currentEvent;
	private QuestOutcome chosenOutcome;

	//-------------------------------------------------------------------------------------------------------
	public void Awake () {
		parentRectTransform = GetComponent<RectTransform> (); 
		scrollLayoutElement = scrollVerticalLayout.gameObject.GetComponent<LayoutElement> ();
		scrollRectTransform = scrollVerticalLayout.gameObject.GetComponent<RectTransform> ();
	}
	//-------------------------------------------------------------------------------------------------------
	public override void OnEnable() {
		base.OnEnable ();
		// These handlers only store state; the content is built later, when the game state reaches
		// EVENT.
		Quest.OnQuest += HandleDesertEvent;
		HiddenItem.OnHiddenItem += PrepareHiddenItem;
		// The take-items button is re-evaluated whenever the event inventory's contents change.
		eventInventory.InventoryChanged += UpdateItemButton;
	}
	//-------------------------------------------------------------------------------------------------------
	public override void OnDestroy() {
		base.OnDestroy ();
		Quest.OnQuest -= HandleDesertEvent;
		HiddenItem.OnHiddenItem -= PrepareHiddenItem;
		eventInventory.InventoryChanged -= UpdateItemButton;
	}
	//-------------------------------------------------------------------------------------------------------
	private void HandleDesertEvent(object sender, System.EventArgs e){
		currentEvent = (Quest)sender;
	}
	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateAll(GameMasterModel.GameStates newState){
		if(newState == GameMasterModel.GameStates.EVENT){
			ShowEvent();
		}else{
			Hide();
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void ShowEvent(){
		// Clones from a previous event are destroyed, and the reward inventory is hidden before
		// the new content is built.
		HideDecisionButtons();
		eventInventory.gameObject.SetActive (false);

		Show ();

		if (currentEvent != null && !isHiddenEvent) {
			textField.text = currentEvent.eventText;
			scrollRect.verticalNormalizedPosition = 1;
			// Outcome 0 always goes on the existing buttonOption without a condition check, so
			// every quest needs at least one outcome.
			SetButtonActive (buttonOption, currentEvent.outcomes [0].buttonText);
			SetOutcome (buttonOption, currentEvent.outcomes [0]);

			if (currentEvent.outcomes.Length > 1) {
				for (int i = 1; i < currentEvent.outcomes.Length; i ++) {
					// Outcomes whose requirement is not met get no button. The button order
					// therefore follows the outcome order, with those outcomes skipped.
					if(RequirementChecker.IsConditionMet(currentEvent.outcomes [i].outcomeCondition, gameMasterModel)){
						GameObject newButton = InstantiateButton(i, currentEvent);
						// SetParent keeps the world transform by default, which can change the
						// local scale, so the scale is reset to one below.
						newButton.transform.SetParent(buttonOption.transform.parent);
						SetButtonActive(newButton, currentEvent.outcomes[i].buttonText);
						SetOutcome(newButton, currentEvent.outcomes[i]);

						RectTransform buttonRect = newButton.GetComponent<RectTransform>();
						buttonRect.localScale = Vector3.one;

						buttonList.Add(newButton);
					}
				}
			}
			StartCoroutine (CheckSize ());
		} else {
			ShowHiddenItems ();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private GameObject InstantiateButton(int outcomeIndex, Quest myEvent){
		// An outcome with any event condition other than NONE uses the special button look; all
		// others copy the plain option button.
		if (myEvent.outcomes [outcomeIndex].outcomeCondition.eventCondition != BaseOutcome.EventState.NONE) {
			return Instantiate (buttonSpecial, buttonSpecial.transform.position, Quaternion.identity) as GameObject;
		} else {
			return Instantiate (buttonOption, buttonOption.transform.position, Quaternion.identity) as GameObject;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void SetOutcome(GameObject button, QuestOutcome outcome){
		// The outcome is stored on the button's PlayerDecisionButton, which hands it back through
		// PlayerAnswer.
		PlayerDecisionButton pdb = button.GetComponentInChildren<PlayerDecisionButton> ();
		pdb.Outcome = outcome;
	}
	//-------------------------------------------------------------------------------------------------------
	private void SetButtonActive(GameObject button, string newString){
		button.SetActive (true);
		button.GetComponentInChildren<Text> ().text = newString;
	}
	//-------------------------------------------------------------------------------------------------------
	private void HideDecisionButtons(){
		buttonOption.SetActive (false);
		buttonSpecial.SetActive (false);
		buttonEnd.SetActive (false);
		buttonTakeItems.SetActive (false);
		
		if(buttonList.Count < 1) 
			return;
		
		// The loop runs backwards so that RemoveAt never shifts an element that has not been
		// visited yet.
		for (int i = buttonList.Count - 1; i >= 0; i--) {
			Destroy (buttonList[i]);
			buttonList.RemoveAt (i);
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void HideEvent(){
		// After the fade, SaveGame receives true through the bool delegate and StopDesertBreak
		// runs through the void delegate.
		SetBoolDelegate (new FadeDelegateBool (gameMasterModel.SaveGame));
		SetVoidDelegate(new FadeDelegateVoid[]{gameMasterModel.StopDesertBreak});
		FadeAndChangeState (false, true);
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Hide (){
		base.Hide ();
		// All event state is dropped here, so a later ShowEvent without new OnQuest or
		// OnHiddenItem events has nothing to show.
		chosenOutcome = null;
		currentEvent = null;

		isHiddenEvent = false;
		myHiddenItem = null;

		eventInventory.deleteAllItems ();
		eventInventory.gameObject.SetActive (false);
		inventoryScreen.HideFromExtern ();
	}
	//-------------------------------------------------------------------------------------------------------
	public void PlayerAnswer(PlayerDecisionButton sender){
		HideDecisionButtons ();
		// The quest is ended and the game saved before the outcome is displayed, so the result is
		// stored even if the player leaves at once.
		currentEvent.EndEvent (sender.Outcome);
		gameMasterModel.SaveGame (true);
		DisplayOutcome (sender.Outcome);
	}
	//-------------------------------------------------------------------------------------------------------
	public void DisplayOutcome(QuestOutcome decision){
		chosenOutcome = decision;
		textField.text = decision.endText;
		scrollRect.verticalNormalizedPosition = 1;
		SetButtonActive (buttonEnd, LocalizationManager.GetText ("S_EVENT_LEAVE"));

		bool showInventory = false;

		// showInventory becomes true only if the outcome grants at least one item; with an empty
		// array the inventory stays hidden.
		for (int i = 0; i < decision.newItems.Length; i++) {
			eventInventory.addItemToInventory(decision.newItems[i]);
			showInventory = true;
		}

		if (showInventory) {
			eventInventory.gameObject.SetActive(true);
			inventoryScreen.ShowInventoryFromEvent();
		}

		// Called directly as well, because with no new items the inventory may not raise its
		// change event.
		UpdateItemButton ();

		StartCoroutine (CheckSize ());
	}
	//-------------------------------------------------------------------------------------------------------
	public void ScrollButton(){
		scrollRect.verticalNormalizedPosition = Mathf.Max (0f, scrollRect.verticalNormalizedPosition - 0.1f);
	}
	//-------------------------------------------------------------------------------------------------------
	public void Update() {
		if (scrollBar.size >= 0.98f && scrollButton.activeSelf) {
			scrollButton.SetActive(false);
		}
		else if (scrollBar.size <= 0.98f && !scrollButton.activeSelf) {
			scrollButton.SetActive(true);
		}
	}
	//-------------------------------------------------------------------------------------------------------
	private void UpdateItemButton(){
		if (eventInventory.ItemsInInventory.Count > 0) {
			bool haveSpace = false;

			// Space is checked against the number of entries in the source array, not against the
			// current contents of the event inventory.
			if(isHiddenEvent){
				haveSpace = gameMasterModel.StatsManager.InventoryManager.MainInventory.HasSpaceFor(myHiddenItem.items.Length);
			}else if(chosenOutcome != null){
				haveSpace = gameMasterModel.StatsManager.InventoryManager.MainInventory.HasSpaceFor(chosenOutcome.newItems.Length);
			}

			if(haveSpace) {
				SetButtonActive(buttonTakeItems, LocalizationManager.GetText("S_EVENT_TAKEITEMS"));
				buttonTakeItems.GetComponent<Button>().interactable = true;
			}else {
				SetButtonActive(buttonTakeItems, LocalizationManager.GetText("S_EVENT_NOPLACE"));
				buttonTakeItems.GetComponent<Button>().interactable = false;
			}
		} else {
			buttonTakeItems.SetActive(false);
		}
	}
	public void ButtonTakeItems(){
		// Only item IDs are copied into the main inventory. The event inventory is emptied later,
		// by Hide.
		foreach(Item myItem in eventInventory.ItemsInInventory){
			gameMasterModel.StatsManager.InventoryManager.MainInventory.addItemToInventory(myItem.itemID);
		}

		HideEvent ();
	}

	//-------------------------------------------------------------------------------------------------------
	private void PrepareHiddenItem(object sender, System.EventArgs args){
		// This flag makes the next ShowEvent take the hidden-item branch instead of the quest
		// text.
		isHiddenEvent = true;

		myHiddenItem = (HiddenItem)sender;
	}
	//-------------------------------------------------------------------------------------------------------
	private void ShowHiddenItems(){
		textField.text = LocalizationManager.GetText ("S_HIDDEN_ITEM");
		scrollRect.verticalNormalizedPosition = 1;
		SetButtonActive (buttonEnd, LocalizationManager.GetText ("S_EVENT_LEAVE"));

		for (int i = 0; i < myHiddenItem.items.Length; i++) {
			eventInventory.addItemToInventory (myHiddenItem.items[i]);
		}

		// Unlike DisplayOutcome, the inventory is shown even when the hidden item holds no
		// entries.
		eventInventory.gameObject.SetActive (true);
		inventoryScreen.ShowInventoryFromEvent ();
		
		UpdateItemButton ();

		StartCoroutine (CheckSize());
	}

	//-------------------------------------------------------------------------------------------------------
	private IEnumerator CheckSize(){
		containerSizeFitter.enabled = true;
		scrollVerticalLayout.enabled = true;
		scrollLayoutElement.minWidth = 0;
		scrollLayoutElement.minHeight = 0;
		
		yield return new WaitForEndOfFrame();
		
		// Works as in the end screen, but leaves room for a visible inventory. Example: parent
		// 1000 and inventory height 150 give a minimum of 800 − 150 − 10 = 640.
		if (containerRectTransform.sizeDelta.y >= parentRectTransform.rect.height) {
			containerSizeFitter.enabled = false;
			containerRectTransform.sizeDelta = new Vector2 (containerRectTransform.sizeDelta.x, parentRectTransform.rect.height * 0.9f);
			float minWidth = scrollRectTransform.sizeDelta.x;

			scrollVerticalLayout.enabled = false;
			scrollLayoutElement.minWidth = minWidth;
			RectTransform scrollContentRect = (RectTransform)scrollLayoutElement.transform.GetChild (0); 
			scrollContentRect.sizeDelta = new Vector2 (minWidth, scrollContentRect.sizeDelta.y);

			if(eventInventory.gameObject.activeSelf){
				scrollLayoutElement.minHeight = parentRectTransform.rect.height * 0.8f - eventInventory.GetComponent<RectTransform> ().sizeDelta.y - 10f;
			}else{
				scrollLayoutElement.minHeight = parentRectTransform.rect.height * 0.8f;
			}
		}
	}
}
