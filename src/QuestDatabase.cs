/*
 * Holds the quests of the localization JSON and the pools of unused quest IDs that the desert draws
 * from: one story pool per desert (1 to 5), points of interest and random encounters. The ending
 * quest and sequels are in no pool; a finished quest's sequel waits in PendingSequels until the
 * desert generation places it. A drawn quest moves to the used list; a pool that runs dry is
 * refilled from its used quests. Like the legacy DesertEventDataBase it follows the game state:
 * Reset frees every quest, LoadGame restores the used and pending quests of the save file.
 */
using System.Collections.Generic;
using UnityEngine;

public class QuestDatabase : GameStatusListener {

	public const int ENDING_QUEST = 88;
	private const int STORY_POOL = 0;
	private const int POI_POOL = 1;
	private const int RE_POOL = 2;
	private const int NO_POOL = -1;

	private List<Quest> questList = new List<Quest>();
	private Dictionary<int, Quest> questsByID = new Dictionary<int, Quest>();

	public QuestDatabase(IGameMasterModel gameMasterModel) {
		this.gameMasterModel = gameMasterModel;
		SetupGameStatusListener(gameMasterModel);

		UnusedStoryLists = new List<List<int>>();
		for (int i = 0; i < 5; i++) {
			UnusedStoryLists.Add(new List<int>());
		}
		UnusedQuestList = new List<int>();
		UnusedREs = new List<int>();
		UsedQuests = new List<int>();
		PendingSequels = new List<int>();
	}

	~QuestDatabase() {
		TearDownGameStatusListener();
	}

	/// <summary>
	/// Unused story quest IDs, indexed by desert number - 1.
	/// </summary>
	public List<List<int>> UnusedStoryLists { get; private set; }
	public List<int> UnusedQuestList { get; private set; }
	public List<int> UnusedREs { get; private set; }
	public List<int> UsedQuests { get; private set; }
	/// <summary>
	/// Sequels of finished quests, in the order they were earned, waiting to be placed.
	/// </summary>
	public List<int> PendingSequels { get; private set; }

	//-------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Reads the quests that JsonGetter has loaded, and again whenever it loads newer ones.
	/// </summary>
	public void Load() {
		JsonGetter.OnJsonFromServer -= Load;
		JsonGetter.OnJsonFromServer += Load;

		questList = new List<Quest>(JsonGetter.JsonContainer.quests);
		questsByID.Clear();
		foreach (Quest quest in questList) {
			questsByID[quest.questID] = quest;
		}

		FillUnused();
	}

	//-------------------------------------------------------------------------------------------------------
	public Quest QuestByID(int questID) {
		Quest quest;
		questsByID.TryGetValue(questID, out quest);
		return quest;
	}

	//-------------------------------------------------------------------------------------------------------
	public void AddToUsed(int questID) {
		if (!UsedQuests.Contains(questID)) {
			UsedQuests.Add(questID);
		}

		foreach (List<int> storyList in UnusedStoryLists) {
			storyList.Remove(questID);
		}
		UnusedQuestList.Remove(questID);
		UnusedREs.Remove(questID);
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Puts the used quests of one pool back: all story quests when story is true, else the points
	/// of interest or the random encounters.
	/// </summary>
	public void ResetUnusedExtern(Quest.QuestType questType, bool story) {
		int pool = POI_POOL;
		if (story) {
			pool = STORY_POOL;
		} else if (questType == Quest.QuestType.RandomEncounter) {
			pool = RE_POOL;
		}

		Debug.Log("Refilling quest pool " + pool);
		UsedQuests.RemoveAll(id => PoolOf(QuestByID(id)) == pool);
		FillUnused();
	}

	//-------------------------------------------------------------------------------------------------------
	public override void Reset() {
		UsedQuests.Clear();
		PendingSequels.Clear();
		FillUnused();
	}

	public override void LoadGame() {
		UsedQuests = new List<int>(SaveFile.current.UsedQuests);
		PendingSequels = new List<int>(SaveFile.current.PendingSequels);
		FillUnused();
	}

	//-------------------------------------------------------------------------------------------------------
	/// <summary>
	/// Every pool holds the quests of its kind that are not used, in JSON order.
	/// </summary>
	private void FillUnused() {
		foreach (List<int> storyList in UnusedStoryLists) {
			storyList.Clear();
		}
		UnusedQuestList.Clear();
		UnusedREs.Clear();

		foreach (Quest quest in questList) {
			if (UsedQuests.Contains(quest.questID))
				continue;

			switch (PoolOf(quest)) {
				case STORY_POOL:
					UnusedStoryLists[quest.storyDesert - 1].Add(quest.questID);
					break;
				case POI_POOL:
					UnusedQuestList.Add(quest.questID);
					break;
				case RE_POOL:
					UnusedREs.Add(quest.questID);
					break;
			}
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private int PoolOf(Quest quest) {
		if (quest == null || quest.questID == ENDING_QUEST || quest.questType == Quest.QuestType.Ending || quest.isSequel)
			return NO_POOL;

		if (quest.storyDesert > 0) {
			return quest.storyDesert <= 5 ? STORY_POOL : NO_POOL;
		}

		if (quest.questType == Quest.QuestType.RandomEncounter)
			return RE_POOL;

		return POI_POOL;
	}
}
