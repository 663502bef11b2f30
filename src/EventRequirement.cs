/*
 * A condition on the game state, checked by RequirementChecker: nothing, a decision or quest in the
 * quest log, an item in the inventories, a character's sickness, fracture or health, the water, or
 * the escort. id is the decision, quest or item ID; character, statOperator and value are used by
 * the stat checks, person by the escort check. Absent (NONE) is always met.
 */
using System;

[Serializable]
public class EventRequirement {

	public BaseOutcome.EventState eventCondition;
	public int id;
	public StatsManager.MainCharacters character;
	public StatsManager.StatOperator statOperator;
	public float value;
	public StatsManager.Persons person;
}
