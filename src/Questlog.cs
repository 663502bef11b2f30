/*
 * Records quest and decision outcomes as StorySave entries, answers lookups over them, and turns
 * them into journal text through the quest database. It listens for game status, so Reset clears
 * the journal and LoadGame swaps in the saved list.
 */
using System.Collections.Generic;
using UnityEngine;

public class Questlog : GameStatusListener
{
	private string			questLogText;
	
	public Questlog (IGameMasterModel gmm)
	{
		gameMasterModel = gmm;
		
		SetupGameStatusListener(gameMasterModel);
		
		QuestList		= new List<StorySave>();
	}
	
	public List<StorySave> QuestList { get; set; }

	public override void Reset ()
	{
		QuestList.Clear();

		questLogText = string.Empty;
	}

	public override void LoadGame ()
	{
		LoadQuestList();
	}
	
	public void AddQuest (bool saveQuest, bool saveDecision, int questID, int decisionNumber)
	{
		QuestList.Add (new StorySave (saveQuest, saveDecision, questID, decisionNumber));

		Quest quest		= gameMasterModel.QuestDatabase.QuestByID(questID);
	}
	
	public bool ContainsQuest (int questID)
	{
		foreach ( StorySave save in QuestList )
		{
			if ( save.QuestID == questID ) return true;
		}

		return false;
	}
	
	public bool ContainsDecision (int questDecision)
	{
		foreach ( StorySave save in QuestList )
		{
			// Matches DecisionID on every entry, including entries added with saveDecision false.
			if ( save.DecisionID == questDecision ) return true;
		}

		return false;
	}

	public void LoadQuestList ()
	{
		QuestList = SaveFile.current.QuestLog;
	}

	public string WriteStory()
	{
		// The journal is written anew on each call. Each saved quest text and each outcome whose
		// outcomeID equals DecisionID is followed by a blank line.
		questLogText = string.Empty;
		foreach ( StorySave save in QuestList )
		{
			Quest quest = gameMasterModel.QuestDatabase.QuestByID(save.QuestID);
			
			if (save.SaveQuest)
			{
				questLogText += quest.questLogText + "\n\n";
			}
			
			if (save.SaveDecision)
			{
				foreach (QuestOutcome outcome in quest.outcomes)
				{
					if (outcome.outcomeID == save.DecisionID)
					{
						questLogText += outcome.questLogText + "\n\n";
					}
				}
			}
		}

		return questLogText;
	}
	
	public void CopyJourney ()
	{
	}
	
	private void CopyPcEditor (string text)
	{
		// A TextEditor that is never drawn is used only to select the text and copy it to the
		// system clipboard.
		TextEditor te = new TextEditor();
		
		te.content 	= new GUIContent(text);
		
		te.SelectAll();
		
		te.Copy();
	}
}
