/*
 * The kind of an item (JSON field itemType). It decides which inventory takes the item: equipment
 * goes to Amelia or Francisco, glider parts to their glider slot, everything else to the main
 * inventory.
 */
public enum ItemType {
	NO_INVENTORY,
	CONSUMABLE,
	EQUIPMENT_AMELIA,
	EQUIPMENT_FRANCISCO,
	EQUIPMENT_BOTH,
	GLIDER_WING,
	GLIDER_BODY,
	GLIDER_NET,
	WATER_CONTAINER,
	TRADE
}
