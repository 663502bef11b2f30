/*
 * A drop target beside Amelia, Francisco or the glider in the inventory screen. An item icon dropped
 * on it is used on that owner (Item.UseItem); an item that changed anything is used up and leaves
 * its inventory. Items still on the shop side can't be used.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ConsumableSlot : MonoBehaviour, IDropHandler {

	public enum ConsumabelSlotOwner { AMELIA, FRANCISCO, GLIDER }

	public ConsumabelSlotOwner owner;

	//-------------------------------------------------------------------------------------------------------
	public void OnDrop (PointerEventData eventData) {
		Inventory inventory;
		ItemOnObject icon = Inventory.DroppedIcon (eventData, out inventory);
		if (icon == null || Inventory.IsShopSide (inventory.inventoryType))
			return;

		if (icon.item.UseItem (owner))
			inventory.DeleteItemOfType (icon.item);
	}
}
