/*
 * Lets an item icon be dragged: it follows the pointer and goes back to its slot when the drag
 * ends. Being the drag handler makes the event system hand this icon as pointerDrag to the
 * Inventory or ConsumableSlot it is dropped on, which then takes the item.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ItemDrag : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler {

	private Vector3 startPosition;

	//-------------------------------------------------------------------------------------------------------
	public void OnBeginDrag (PointerEventData eventData) {
		startPosition = transform.localPosition;
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnDrag (PointerEventData eventData) {
		transform.position = eventData.position;
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnEndDrag (PointerEventData eventData) {
		transform.localPosition = startPosition;
	}
}
