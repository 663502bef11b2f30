/*
 * Looks up the scene-wide scripts: the GameMasterView, the object that holds it, the item sprite
 * list and the EventSystem. Each is found once and cached; a cached object that has been destroyed
 * is looked up again. The lookups also work while GameMasterView.Awake is still running, but the
 * model is null until its constructor has returned.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public static class GetScripts {

	private static GameMasterView gameMasterView;
	private static ItemSpriteList itemSprites;
	private static EventSystem eventSystem;

	//-------------------------------------------------------------------------------------------------------
	public static GameMasterView GetGameMasterView() {
		if (gameMasterView == null) {
			gameMasterView = FindFirst<GameMasterView>();
		}
		return gameMasterView;
	}

	//-------------------------------------------------------------------------------------------------------
	public static IGameMasterModel GetGameMasterModel() {
		GameMasterView view = GetGameMasterView();

		if (view == null)
			return null;

		return view.Model;
	}

	//-------------------------------------------------------------------------------------------------------
	public static GameObject GetScriptsObject() {
		GameMasterView view = GetGameMasterView();

		if (view == null)
			return null;

		return view.gameObject;
	}

	//-------------------------------------------------------------------------------------------------------
	public static ItemSpriteList GetItemSprites() {
		if (itemSprites == null) {
			itemSprites = FindFirst<ItemSpriteList>();
		}
		return itemSprites;
	}

	//-------------------------------------------------------------------------------------------------------
	public static EventSystem GetEventSystem() {
		if (eventSystem == null) {
			eventSystem = FindFirst<EventSystem>();
		}
		return eventSystem;
	}

	//-------------------------------------------------------------------------------------------------------
	private static T FindFirst<T>() where T : Object {
		T[] found = Object.FindObjectsOfType(typeof(T)) as T[];

		if (found == null || found.Length == 0)
			return null;

		return found[0];
	}
}
