/*
 * One quest from the localization JSON. StartEvent announces it through OnQuest with the quest as
 * sender, which brings up the event screen. EndEvent applies the chosen outcome's effects on water,
 * health, sickness and fractures, writes the quest and the outcome to the quest log and queues the
 * quest's sequel for the next desert. The outcome's items are handed out by the event screen.
 */
using System;
using UnityEngine;

[Serializable]
public class Quest {

	public enum QuestType {
		PointOfInterest,
		RandomEncounter,
		Story,
		Ending
	}

	public int questID;
	public QuestType questType;
	/// <summary>
	/// 0 for a quest outside the story, 1 to 5 for the story quest of that desert.
	/// </summary>
	public int storyDesert;
	/// <summary>
	/// The ID of the quest that follows this one, 0 for none.
	/// </summary>
	public int sequel;
	public bool isSequel;
	public string eventText;
	public string questLogText;
	public bool appearsInLog;
	public int eventMesh;
	public QuestOutcome[] outcomes;

	public static event EventHandler<EventArgs> OnQuest;

	//-------------------------------------------------------------------------------------------------------
	public void StartEvent(Vector3 position) {
		if (OnQuest != null) {
			OnQuest(this, new EventArgs());
		}
	}

	//-------------------------------------------------------------------------------------------------------
	public void EndEvent(QuestOutcome outcome) {
		IGameMasterModel gmm = GetScripts.GetGameMasterModel();

		gmm.QuestLog.AddQuest(appearsInLog, outcome.appearsInLog, questID, outcome.outcomeID);

		ApplyOutcome(gmm.StatsManager, outcome);

		if (sequel != 0) {
			gmm.QuestDatabase.PendingSequels.Add(sequel);
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private void ApplyOutcome(StatsManager stats, QuestOutcome outcome) {
		stats.WaterManager.ChangeCurrentWater(outcome.waterGainLoss);
		// Index 1 of healthGainLoss goes to Amelia and index 0 to Francisco.
		stats.HealthAmelia.ChangeCurrentHealth(outcome.healthGainLoss[1]);
		stats.HealthFrancisco.ChangeCurrentHealth(outcome.healthGainLoss[0]);
		stats.HealthGlider.ChangeCurrentHealth(outcome.gliderHealthGainLoss);

		if (outcome.sickFrancisco) {
			stats.HealthFrancisco.SetSickness(true);
		}
		if (outcome.sickAmelia) {
			stats.HealthAmelia.SetSickness(true);
		}
		if (outcome.fractureFrancisco) {
			stats.HealthFrancisco.SetFracture(true);
		}
		if (outcome.fractureAmelia) {
			stats.HealthAmelia.SetFracture(true);
		}
	}
}
