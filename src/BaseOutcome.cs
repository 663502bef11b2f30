/*
 * Base of the outcomes of a quest. EventState names the kinds of condition an outcome can require,
 * as RequirementChecker tests them.
 */
using System;

[Serializable]
public class BaseOutcome {

	public enum EventState {
		NONE,
		DECISION,
		QUEST,
		ITEM,
		SICK,
		FRACTURE,
		WATER,
		HEALTH,
		ESCORT
	}
}
