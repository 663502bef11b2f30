/*
 * Sits on the desert's root and keeps its child "Grid" (the walkable grid area) under the player
 * while the map is long: the grid follows the player's x in steps of gridStep units.
 */
using UnityEngine;

public class DesertGridMover : MonoBehaviour {

	public float gridStep = 50f;

	private Transform grid;
	private Transform player;

	public void StartGrid() {
		grid = transform.Find("Grid");
		player = GetComponent<GenerateDesertView>().playerTransform;
		MoveGrid();
	}

	public void Update() {
		MoveGrid();
	}

	private void MoveGrid() {
		if (grid == null || player == null) {
			return;
		}

		float x = Mathf.RoundToInt(player.position.x / gridStep) * gridStep;
		if (grid.position.x != x) {
			grid.position = new Vector3(x, grid.position.y, grid.position.z);
		}
	}
}
