/*
 * Drives the end-of-game story screen. It shows when the game state becomes END and hides in every
 * other state. Show fills the text with the quest log's story, then starts a coroutine that lets
 * the layout settle for one frame. If the story is taller than the screen, the coroutine caps the
 * container and freezes the scroll area's size. Update shows the scroll-down button only while the
 * scrollbar reports that the content does not fit. The end button queues the main-menu start
 * behind a fade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class EndScreen : Interface {

	public Text uiText;

	public Scrollbar scrollBar;
	public GameObject scrollButton;

	public RectTransform containerRectTransform;
	public ContentSizeFitter containerSizeFitter;
	public VerticalLayoutGroup scrollVerticalLayout;

	/// <summary>
	/// Fetched in Awake from the object that holds the vertical layout group; CheckSize changes
	/// these when the content overflows.
	/// </summary>
	private LayoutElement scrollLayoutElement;
	private RectTransform scrollRectTransform;

	private ScrollRect scrollRect;

	private RectTransform parentRectTransform;

	//-------------------------------------------------------------------------------------------------------
	public void Awake() {
		parentRectTransform = GetComponent<RectTransform> ();

		scrollRect = scrollVerticalLayout.gameObject.GetComponent<ScrollRect> ();
		scrollLayoutElement = scrollVerticalLayout.gameObject.GetComponent<LayoutElement> ();
		scrollRectTransform = scrollVerticalLayout.gameObject.GetComponent<RectTransform> ();
	}
	//-------------------------------------------------------------------------------------------------------
	public override void HandleGameStateAll(GameMasterModel.GameStates newState){
		if(newState == GameMasterModel.GameStates.END){
			Show();
		}else{
			Hide();
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public override void Show(){
		// The text is cleared first and then replaced by the full story from the quest log.
		uiText.text = " ";

		uiText.text = gameMasterModel.QuestLog.WriteStory();
		base.Show ();
		// Show runs before the coroutine starts, so the object is active when StartCoroutine is
		// called.
		StartCoroutine (CheckSize ());
	}
	//-------------------------------------------------------------------------------------------------------
	public void Update() {
		// A scrollbar size near 1 means the content almost fits, so the button is hidden; a
		// smaller size brings it back.
		if (scrollBar.size >= 0.98f && scrollButton.activeSelf) {
			scrollButton.SetActive(false);
		}
		else if (scrollBar.size <= 0.98f && !scrollButton.activeSelf) {
			scrollButton.SetActive(true);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void ButtonEndTheEnd(){
		// StartMainMenu runs at the middle of the fade; fadeBack false also registers the coming
		// state change with the model.
		SetVoidDelegate(new FadeDelegateVoid[]{gameMasterModel.StartMainMenu});
		FadeAndChangeState (false);
	}
	//-------------------------------------------------------------------------------------------------------
	private IEnumerator CheckSize(){
		// The fitter and layout are turned back on, and the minimums are zeroed, so the natural
		// size of the new text is measured.
		containerSizeFitter.enabled = true;
		scrollVerticalLayout.enabled = true;
		scrollLayoutElement.minWidth = 0;
		scrollLayoutElement.minHeight = 0;

		// The check waits until layout has run for this frame, because sizeDelta is not yet
		// updated when Show returns.
		yield return new WaitForEndOfFrame();

		// Example: with a parent height of 1000, an overflowing container is clamped to 900 and
		// the scroll area's minimum height becomes 800.
		if (containerRectTransform.sizeDelta.y >= parentRectTransform.rect.height) {
			containerSizeFitter.enabled = false;
			containerRectTransform.sizeDelta = new Vector2 (containerRectTransform.sizeDelta.x, parentRectTransform.rect.height * 0.9f);
			// The scroll area's current width is frozen before its layout group is disabled, so it
			// keeps that width afterwards.
			float minWidth = scrollRectTransform.sizeDelta.x;

			scrollVerticalLayout.enabled = false;
			scrollLayoutElement.minWidth = minWidth;
			// The first child of the scroll area is cast to a RectTransform and given the same
			// frozen width.
			RectTransform scrollContentRect = (RectTransform)scrollLayoutElement.transform.GetChild (0); 
			scrollContentRect.sizeDelta = new Vector2 (minWidth, scrollContentRect.sizeDelta.y);

			scrollLayoutElement.minHeight = parentRectTransform.rect.height * 0.8f;
		}
	}
	//-------------------------------------------------------------------------------------------------------
	public void ScrollButton(){
		// Each press moves the view down by a tenth of the normalized range and stops at 0, the
		// bottom; for example 0.05 becomes 0.
		scrollRect.verticalNormalizedPosition = Mathf.Max (0f, scrollRect.verticalNormalizedPosition - 0.1f);
	}
}
