/*
 * Serializable story save record, set once through the constructor; decisionNumber becomes
 * DecisionID, and the properties are read-only outside this class.
 */
using System;
[Serializable]
public class StorySave{
	public StorySave(bool saveQuest, bool saveDecision, int questID, int decisionNumber){
		SaveQuest = saveQuest;
		SaveDecision = saveDecision;
		QuestID = questID;
		DecisionID = decisionNumber;
	}
	public bool SaveQuest{get; private set;}
	public bool SaveDecision{get; private set;}
	public int QuestID {get; private set;}
	public int DecisionID {get; private set;}
}
