/*
 * One grid of item slots on the UI: the main backpack, Amelia's and Francisco's equipment, the three
 * glider parts, the shop with its two trade tables, and the loot of an event. Every item is a copy
 * from the ItemDatabase and is shown as an icon (itemPrefab, with ItemOnObject) under slotContainer.
 * An icon dropped here moves its item out of the inventory it came from, if there is room and the
 * item fits this inventory's type; shop items stay on the shop side, the player's on the player
 * side. The six player inventories hand themselves to the StatsManager in Awake and report every
 * item they gain or lose to it, so equipment changes the stats.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class Inventory : MonoBehaviour, IDropHandler {

	public enum InventoryType { MAIN, AMELIA, FRANCISCO, GLIDER_WING, GLIDER_BODY, GLIDER_NET, SHOP, EXCHANGE_PLAYER, EXCHANGE_SHOP, EVENT }

	public InventoryType inventoryType;
	public int rows;
	public int columns;
	public Transform slotContainer;
	public GameObject itemPrefab;
	public float slotSize = 50f;
	public float slotPadding = 5f;

	public event Action InventoryChanged;

	private List<Item> itemsInInventory = new List<Item>();
	private List<ItemOnObject> itemIcons = new List<ItemOnObject>();
	private int slotAmount;
	private RectTransform rectTransform;
	private Vector2 firstSlotPosition;

	//-------------------------------------------------------------------------------------------------------
	public void Awake () {
		if (IsPlayerInventory ()) {
			StatsManager statsManager = GetScripts.GetGameMasterModel ().StatsManager;

			switch (inventoryType) {
			case InventoryType.MAIN: statsManager.TempMainInv = this; break;
			case InventoryType.AMELIA: statsManager.TempAmeliaInv = this; break;
			case InventoryType.FRANCISCO: statsManager.TempFranciscoInv = this; break;
			case InventoryType.GLIDER_WING: statsManager.TempGliderWingInv = this; break;
			case InventoryType.GLIDER_BODY: statsManager.TempGliderBodyInv = this; break;
			case InventoryType.GLIDER_NET: statsManager.TempGliderNetInv = this; break;
			}
		}

		setImportantVariables ();
		updateSlotAmount ();
		adjustInventorySize ();
		updatePadding ();
		updateSlotSizeRuntime ();
	}

	//-------------------------------------------------------------------------------------------------------
	public List<Item> ItemsInInventory {
		get { return itemsInInventory; }
	}

	//-------------------------------------------------------------------------------------------------------
	public void addItemToInventory (int id) {
		Item item = GetItemCopy (id);

		if (item != null)
			AddItem (item);
	}

	//-------------------------------------------------------------------------------------------------------
	public void addItemToInventory (int id, int value) {
		Item item = GetItemCopy (id);

		if (item != null) {
			item.itemValue = value;
			AddItem (item);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>Key = itemValue, Value = itemID, as SaveFile records them.</summary>
	public void LoadInventory (List<KeyValuePair<int, int>> items) {
		foreach (KeyValuePair<int, int> pair in items) {
			addItemToInventory (pair.Value, pair.Key);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>One change: InventoryChanged is raised once, when the inventory is empty.</summary>
	public void deleteAllItems () {
		for (int i = itemsInInventory.Count - 1; i >= 0; i--) {
			RemoveItemAt (i, false);
		}

		if (InventoryChanged != null)
			InventoryChanged ();
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>Removes this very item if it is here, else the first one with the same itemID.</summary>
	public void DeleteItemOfType (Item item) {
		int index = itemsInInventory.IndexOf (item);

		if (index < 0)
			index = itemsInInventory.FindIndex (i => i.itemID == item.itemID);

		if (index >= 0)
			RemoveItemAt (index, true);
	}

	//-------------------------------------------------------------------------------------------------------
	public bool ContainsItem (Item item) {
		if (item == null)
			return false;

		return itemsInInventory.Exists (i => i.itemID == item.itemID);
	}

	//-------------------------------------------------------------------------------------------------------
	public bool HasFreeSpace () {
		return itemsInInventory.Count < slotAmount;
	}

	//-------------------------------------------------------------------------------------------------------
	public bool HasSpaceFor (int count) {
		return itemsInInventory.Count + count <= slotAmount;
	}

	//-------------------------------------------------------------------------------------------------------
	// Grid size. InventoryManager calls these in this order when the backpack grows or shrinks.
	public void SetHeightWidth (int rows, int columns) {
		this.rows = rows;
		this.columns = columns;
	}

	public void setImportantVariables () {
		rectTransform = GetComponent<RectTransform> ();

		if (slotContainer == null)
			slotContainer = transform;
	}

	public void updateSlotAmount () {
		slotAmount = rows * columns;
	}

	public void adjustInventorySize () {
		rectTransform.sizeDelta = new Vector2 (columns * (slotSize + slotPadding) + slotPadding, rows * (slotSize + slotPadding) + slotPadding);
	}

	public void updatePadding () {
		// Centre of the top left slot, relative to the centre of the inventory.
		firstSlotPosition = new Vector2 (slotPadding + slotSize / 2f - rectTransform.sizeDelta.x / 2f, rectTransform.sizeDelta.y / 2f - slotPadding - slotSize / 2f);
	}

	public void updateSlotSizeRuntime () {
		int perRow = Mathf.Max (1, columns);

		for (int i = 0; i < itemIcons.Count; i++) {
			Transform icon = itemIcons[i].transform;
			icon.localScale = Vector3.one;
			icon.localPosition = new Vector3 (firstSlotPosition.x + (i % perRow) * (slotSize + slotPadding), firstSlotPosition.y - (i / perRow) * (slotSize + slotPadding), 0f);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void OnDrop (PointerEventData eventData) {
		Inventory source;
		ItemOnObject icon = DroppedIcon (eventData, out source);
		if (icon == null || source == this || IsShopSide (source.inventoryType) != IsShopSide (inventoryType))
			return;

		if (!HasFreeSpace () || !Accepts (icon.item.itemType))
			return;

		Item item = icon.item;
		source.DeleteItemOfType (item);
		AddItem (item);
	}

	//-------------------------------------------------------------------------------------------------------
	private bool Accepts (ItemType type) {
		switch (inventoryType) {
		case InventoryType.MAIN:
		case InventoryType.SHOP:
		case InventoryType.EXCHANGE_PLAYER:
		case InventoryType.EXCHANGE_SHOP:
			return true;
		case InventoryType.AMELIA:
			return type == ItemType.EQUIPMENT_AMELIA || type == ItemType.EQUIPMENT_BOTH;
		case InventoryType.FRANCISCO:
			return type == ItemType.EQUIPMENT_FRANCISCO || type == ItemType.EQUIPMENT_BOTH;
		case InventoryType.GLIDER_WING:
			return type == ItemType.GLIDER_WING;
		case InventoryType.GLIDER_BODY:
			return type == ItemType.GLIDER_BODY;
		case InventoryType.GLIDER_NET:
			return type == ItemType.GLIDER_NET;
		default:
			return false;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public static bool IsShopSide (InventoryType type) {
		return type == InventoryType.SHOP || type == InventoryType.EXCHANGE_SHOP;
	}

	/// <summary>
	/// The item icon a drop brings and the inventory it comes from; null when the drop is no item
	/// icon of an inventory.
	/// </summary>
	public static ItemOnObject DroppedIcon (PointerEventData eventData, out Inventory source) {
		source = null;
		if (eventData.pointerDrag == null)
			return null;

		ItemOnObject icon = eventData.pointerDrag.GetComponent<ItemOnObject> ();
		if (icon == null)
			return null;

		source = icon.GetComponentInParent<Inventory> ();
		return source == null ? null : icon;
	}

	//-------------------------------------------------------------------------------------------------------
	private bool IsPlayerInventory () {
		return inventoryType <= InventoryType.GLIDER_NET;
	}

	//-------------------------------------------------------------------------------------------------------
	private Item GetItemCopy (int id) {
		Item item = GetScripts.GetGameMasterModel ().ItemDataBase.getItemByID (id);

		if (item == null)
			return null;

		return item.getCopy ();
	}

	//-------------------------------------------------------------------------------------------------------
	private void AddItem (Item item) {
		itemsInInventory.Add (item);

		GameObject icon = Instantiate (itemPrefab) as GameObject;
		icon.name = "Item_" + item.itemID;
		icon.transform.SetParent (slotContainer != null ? slotContainer : transform);
		ItemOnObject itemOnObject = icon.GetComponent<ItemOnObject> ();
		itemOnObject.item = item;
		itemIcons.Add (itemOnObject);
		updateSlotSizeRuntime ();

		if (IsPlayerInventory ())
			GetScripts.GetGameMasterModel ().StatsManager.CalculateInventoryImpact (this, item, true);

		if (InventoryChanged != null)
			InventoryChanged ();
	}

	//-------------------------------------------------------------------------------------------------------
	private void RemoveItemAt (int index, bool notify) {
		Item item = itemsInInventory[index];
		itemsInInventory.RemoveAt (index);

		// Hidden at once, since Destroy only takes effect at the end of the frame.
		GameObject icon = itemIcons[index].gameObject;
		itemIcons.RemoveAt (index);
		icon.SetActive (false);
		Destroy (icon);
		updateSlotSizeRuntime ();

		if (IsPlayerInventory ())
			GetScripts.GetGameMasterModel ().StatsManager.CalculateInventoryImpact (this, item, false);

		if (notify && InventoryChanged != null)
			InventoryChanged ();
	}
}
