/*
 * Sits on the desert's root and, once activated, moves the main camera along x with the player.
 * The camera stays over the plates between the start and the end plate (x from 0 to 150 per
 * plate); its height, depth and rotation are left as the scene set them.
 */
using UnityEngine;

public class DesertMapCamera : MonoBehaviour {

	private const float PLATE_WIDTH = 150f;

	private float minX;
	private float maxX;
	private Transform player;

	/// <summary>
	/// length is the number of plates between the start and the end plate.
	/// </summary>
	public void CalculateMinMax(int length) {
		minX = 0;
		maxX = PLATE_WIDTH * length;
	}

	/// <summary>
	/// The camera jumps to the player at once, so anything placed out of view afterwards is
	/// tested against the new desert's view.
	/// </summary>
	public void Activate() {
		player = GetComponent<GenerateDesertView>().playerTransform;
		LateUpdate();
	}

	public void LateUpdate() {
		if (player == null || Camera.main == null) {
			return;
		}

		Transform cam = Camera.main.transform;
		float x = Mathf.Clamp(player.position.x, minX, maxX);
		cam.position = new Vector3(x, cam.position.y, cam.position.z);
	}
}
