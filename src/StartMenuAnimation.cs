using UnityEngine;

/// <summary>
/// Class used to randomly play legacy animations in the main menu
/// </summary>
public class StartMenuAnimation : MonoBehaviour {

	private Animation myAnim;
	public float waitingTime;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	public void Start () {
		// Get the animation component and start the animation
		myAnim = GetComponent<Animation> ();
		StartAnim ();
	}
	
	/// <summary>
	/// Starts the animation
	/// </summary>
	private void StartAnim () {
		myAnim.Rewind ();
		myAnim.Play ();
		
		// Invoke this function again to chain the animations
		Invoke ("StartAnim", waitingTime);
	}
}
