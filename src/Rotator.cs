using UnityEngine;

/// <summary>
/// Class to give generic rotation to objects that needs it, but don't need
/// to be connected to any other specific function
/// </summary>
public class Rotator : MonoBehaviour {

	public Vector3 targetRotation;

	private void FixedUpdate () {
		transform.Rotate (targetRotation);
	}
}
