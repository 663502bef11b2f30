/*
 * Fixed values of the game. The player starts each desert on its first plate (plates are 150 wide
 * and centred at x = 150i + 75, z = 75), facing along the map (+x). Every shop always stocks the
 * base items.
 */
using UnityEngine;

public static class ValueSettings {

	public static readonly Vector3 PLAYER_START_POSITION = new Vector3(75, 0, 75);
	public static readonly Vector3 PLAYER_START_ROTATION = new Vector3(0, 90, 0);
	public static readonly int[] SHOP_BASE_ITEMS = { 1, 2, 3 };
}
