/*
 * Tests an EventRequirement against the current game: decisions and quests in the quest log, items
 * in the player's inventories, a character's sickness, fracture or health, the water, and the
 * escort. For sickness and fracture the glider stands for either traveller, since it cannot be
 * sick itself. MAX is met when the stat is at its maximum.
 */
public static class RequirementChecker {

	//-------------------------------------------------------------------------------------------------------
	public static bool IsConditionMet(EventRequirement requirement, IGameMasterModel gmm) {
		StatsManager stats = gmm.StatsManager;

		switch (requirement.eventCondition) {
			case BaseOutcome.EventState.DECISION:
				return gmm.QuestLog.ContainsDecision(requirement.id);

			case BaseOutcome.EventState.QUEST:
				return gmm.QuestLog.ContainsQuest(requirement.id);

			case BaseOutcome.EventState.ITEM:
				return stats.InventoryManager.HasItem(requirement.id);

			case BaseOutcome.EventState.SICK:
				if (requirement.character == StatsManager.MainCharacters.GLIDER)
					return stats.IsSick();
				return Character(stats, requirement.character).IsSick;

			case BaseOutcome.EventState.FRACTURE:
				if (requirement.character == StatsManager.MainCharacters.GLIDER)
					return stats.HasFracture();
				return Character(stats, requirement.character).HasFracture;

			case BaseOutcome.EventState.WATER:
				return Compare(stats.WaterManager.CurrentWater, stats.WaterManager.MaxWater, requirement);

			case BaseOutcome.EventState.HEALTH:
				HealthManagerModel health = Character(stats, requirement.character);
				return Compare(health.CurrentHealth, health.MaxHealth, requirement);

			case BaseOutcome.EventState.ESCORT:
				return stats.Escort == requirement.person;

			default:
				return true;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private static HealthManagerModel Character(StatsManager stats, StatsManager.MainCharacters character) {
		switch (character) {
			case StatsManager.MainCharacters.AMELIA:
				return stats.HealthAmelia;
			case StatsManager.MainCharacters.GLIDER:
				return stats.HealthGlider;
			default:
				return stats.HealthFrancisco;
		}
	}

	//-------------------------------------------------------------------------------------------------------
	private static bool Compare(float current, float max, EventRequirement requirement) {
		switch (requirement.statOperator) {
			case StatsManager.StatOperator.SMALLER:
				return current < requirement.value;
			case StatsManager.StatOperator.BIGGER:
				return current > requirement.value;
			default:
				return current >= max;
		}
	}
}
