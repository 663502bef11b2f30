/*
 * Serializable inspector data for one choice in a desert event: its label, achievement, end text
 * and stat deltas.
 */
using UnityEngine;

/// <summary>
/// Desert event decision.cs
/// </summary>
[System.Serializable]
public class DesertEventDecision {
	
	public string buttonText;

	public bool getsAchievement;
	public string achievementKey;

	public string eventEndText;
	
	public enum Consequences {
		NONE,
		POSITIVE,
		NEGATIVE
	}
	public Consequences consequence;

    public float gliderHealthGainLoss = 0;
    public float waterGainLoss = 0;
	/// <summary>
	/// Two entries, read by DesertEventView as [0] Francisco and [1] Amelia.
	/// </summary>
	public float[] healthGainLoss = new float[2];
	public UnityEngine.Object[] newItems = new UnityEngine.Object[4];
}
