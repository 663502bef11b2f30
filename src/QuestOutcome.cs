/*
 * One answer to a quest, read from the localization JSON: button and end text, journal text, the
 * items it hands out, the condition under which it is offered, and its effects on water, health
 * ([0] Francisco, [1] Amelia), the glider, sickness and fractures.
 */
using System;

[Serializable]
public class QuestOutcome : BaseOutcome {

	public int outcomeID;
	public string buttonText;
	public string endText;
	public string questLogText;
	public bool appearsInLog;
	public int[] newItems = new int[0];
	public EventRequirement outcomeCondition = new EventRequirement();

	public float waterGainLoss;
	public float[] healthGainLoss = { 0, 0 };
	public float gliderHealthGainLoss;
	public bool sickFrancisco;
	public bool sickAmelia;
	public bool fractureFrancisco;
	public bool fractureAmelia;
}
