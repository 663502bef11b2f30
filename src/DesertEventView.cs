/*
 * Data and behaviour for one desert event: its text, picture, optional requirement and up to three
 * decisions. StartEvent records the event in PlayerPrefs and broadcasts OnDesertEvent with this
 * view as sender. EndEvent applies the chosen decision's stat changes and destroys the trigger
 * that started it, so StartEvent must come first.
 */
using UnityEngine;
using System;

/// <summary>
/// Desert event view.cs
/// </summary>
public class DesertEventView : MonoBehaviour {
	
	public int eventNumber;
	public EventType eventType = EventType.POI; 
	public string eventText;
	public UnityEngine.Object eventPicture;

	public bool conditional;
	public EventRequirement eventRequirement;

	public bool addDecision;
	public bool useAddItem;
	public EventRequirement additionalDecisionRequirement;


	public enum EventType {
		POI,
		RANDOM_ENCOUNTER,
	}

	public bool decision;

	public DesertEventDecision decision1;
	public DesertEventDecision decision2;
	public DesertEventDecision decision3;

    private DesertEventTrigger myTrigger;

	/// <summary>
	/// Occurs when desert event.
	/// </summary>
	public static event EventHandler<EventArgs> OnDesertEvent;

	public void EndEvent (DesertEventDecision playerDecision) {
		if(playerDecision.consequence != DesertEventDecision.Consequences.NONE) {
			ApplyHealthWater(playerDecision);
		}
        Destroy(myTrigger.gameObject);
    }	
	
	public void StartEvent(DesertEventTrigger myTrigger) {
        this.myTrigger = myTrigger;

		// The key is the event number as a string, and the stored value is the same number.
		PlayerPrefs.SetInt(eventNumber.ToString(), eventNumber);
		
		if (OnDesertEvent != null) {
			OnDesertEvent(this, new EventArgs());
		}
	}

	private void ApplyHealthWater(DesertEventDecision playerDecision) {
		int consequence = 1;
		// POSITIVE keeps the decision's signs and NEGATIVE flips them. A stored value of -10 with
		// POSITIVE still lowers the stat by 10.
		if(playerDecision.consequence == DesertEventDecision.Consequences.NEGATIVE) {
			consequence = -1;
		}
		StatsManager stats = GetScripts.GetGameMasterView().Model.StatsManager;
		stats.WaterManager.ChangeCurrentWater(playerDecision.waterGainLoss*consequence);
		// Index 1 of healthGainLoss goes to Amelia and index 0 to Francisco.
		stats.HealthAmelia.ChangeCurrentHealth(playerDecision.healthGainLoss[1]*consequence);
		stats.HealthFrancisco.ChangeCurrentHealth(playerDecision.healthGainLoss[0]*consequence);
        stats.HealthGlider.ChangeCurrentHealth(playerDecision.gliderHealthGainLoss * consequence);
	}
}
