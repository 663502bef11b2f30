/*
 * Button component that carries the QuestOutcome chosen when it is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Player choice view.cs
/// </summary>
public class PlayerDecisionButton : MonoBehaviour {
	public QuestOutcome Outcome {get; set;}
}
