/*
 * Sits on an item icon and shows the shared Tooltip panel for the icon's item over the icon: a tap
 * shows it, a second tap on the same icon hides it, and so does the icon being hidden or removed.
 * isActive is true while this icon owns the tooltip; the Tooltip clears it when another icon takes
 * over.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShowTooltip : MonoBehaviour, IPointerClickHandler {

	public bool isActive;

	private Tooltip tooltip;
	private ItemOnObject itemOnObject;

	//-------------------------------------------------------------------------------------------------------
	public void OnPointerClick (PointerEventData eventData) {
		if (isActive) {
			Hide ();
			return;
		}

		if (tooltip == null)
			tooltip = FindObjectOfType (typeof(Tooltip)) as Tooltip;
		if (itemOnObject == null)
			itemOnObject = GetComponent<ItemOnObject> ();

		tooltip.item = itemOnObject.item;
		tooltip.activateTooltip (this);
		// Hiding moved the panel off screen; it shows up over the tapped icon.
		tooltip.transform.position = transform.position;
		isActive = true;
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnDisable () {
		if (isActive)
			Hide ();
	}

	//-------------------------------------------------------------------------------------------------------
	private void Hide () {
		if (tooltip != null)
			tooltip.deactivateTooltip ();
		isActive = false;
	}
}
