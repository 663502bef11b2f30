/*
 * Holds the desert event prefabs loaded from Resources/"Events" and hands out random ones by type,
 * avoiding repeats until the pool runs dry. PrepareForGame must run before RandomEvent.
 * unusedEvents is the same list object as _eventList, so taking an event also removes it from
 * EventList, and Reset clears both. Used events move to _usedEvents. When no eligible event
 * remains, the used events are returned to the pool and the candidates are picked again; if there
 * are still none, RandomEvent returns null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Die Klasse DesertEventDataBase.cs soll die Liste aller
/// Desert-Event-Objekte zur Gamelaufzeit halten. Durch 
/// RandomEvent() wird das nächste Event von Desert-Event-Objekten
/// bestimmt. Es werden zufällig bestimmt.
/// </summary>
public class DesertEventDataBase : GameStatusListener {
	
	public List<DesertEventView> _eventList;
	private List<DesertEventView> unusedEvents;
	private List<DesertEventView> _usedEvents;

	public DesertEventDataBase(IGameMasterModel gameMasterModel) {
		this.gameMasterModel = gameMasterModel;
		SetupGameStatusListener(gameMasterModel);
	}
	
	/// <summary>
	/// Unhooking from game status happens only when the garbage collector finalizes this object.
	/// </summary>
	~DesertEventDataBase() {
		TearDownGameStatusListener();
	}

	public override void PrepareForGame() {
		Debug.Log("Setting up game on EventDatabase");
		DesertEventView[] _eventViews = Resources.LoadAll<DesertEventView>("Events");
		_eventList = new List<DesertEventView>(_eventViews);
		unusedEvents = _eventList;
		_usedEvents = new List<DesertEventView>();

	}

	public override void Reset() {
		Debug.Log("Reset on EventDatabase");
		unusedEvents.Clear();
		unusedEvents = null;
		_usedEvents.Clear();
		_usedEvents = null;
	}
	

	/// <summary>
	/// Property for accessing a list of
	/// all unused DesertEventView objects
	/// </summary>
	/// <value>The event list.</value>
	public List<DesertEventView> EventList {
		get { return _eventList;}
	}

	public List<DesertEventView> UsedEventList {
		get { return _usedEvents; }
	}

	/// <summary>
	/// Retrieve a unused DesertEventView object from the
	/// list of all DesertEventView objects where the type equals the passed value
	/// </summary>
	public DesertEventView RandomEvent(DesertEventView.EventType eventType) {

		List<DesertEventView> candidates = new List<DesertEventView>();
		PickCandidates(candidates, eventType);

		// The refill puts back every used event, not only those of the requested type. The
		// candidates are then re-filtered against the current requirements.
		if(candidates.Count == 0) {
			foreach(DesertEventView item in _usedEvents) {
				unusedEvents.Add(item);
			}
			_usedEvents.Clear();
			PickCandidates(candidates, eventType);
			Debug.Log("No events in candidate list! Unused: "+unusedEvents.Count+" Used: "+_usedEvents.Count+" Baselist: "+_eventList.Count);
			if(candidates.Count == 0) {
				return null;
			}
		}

		// Random.Range with integer arguments excludes the upper bound, so every candidate index
		// 0..Count-1 can be picked.
		DesertEventView eventView = candidates[Random.Range(0, candidates.Count)];		
		
		unusedEvents.Remove(eventView);
		_usedEvents.Add(eventView);

		return eventView;
	}

	private void PickCandidates(List<DesertEventView> eList, DesertEventView.EventType eType) {
		foreach (DesertEventView item in unusedEvents) {
			// A non-conditional event matches on type alone. A conditional one must also pass
			// RequirementChecker against the current game state.
			if(!item.conditional && eType == item.eventType) {
				eList.Add(item);
			} else if(RequirementChecker.IsConditionMet(item.eventRequirement, gameMasterModel) && eType == item.eventType) {
				// if the field is filled out correctly, the requirement is checked
				eList.Add(item);
			}
		}
	}
}
