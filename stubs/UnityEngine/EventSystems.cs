// Stand-in for Unity 4.6's UnityEngine.EventSystems (uGUI event system): the EventSystem, the pointer
// event data, the pointer and drag handler interfaces and ExecuteEvents to deliver them. Nothing is
// raycast here: the host says whether its pointer is over UI (hostPointerOverUI) and calls the
// handlers of the objects it presses or drags through ExecuteEvents.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		public static EventSystem current { get; set; }

		/// <summary>Host side: true while the host's pointer is on a UI element.</summary>
		public static bool hostPointerOverUI;

		static EventSystem()
		{
			Host.Cleared += () => { hostPointerOverUI = false; current = null; };
		}

		void Awake()
		{
			if (current == null) current = this;
		}

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this) current = null;
		}

		public bool IsPointerOverGameObject()
		{
			return hostPointerOverUI;
		}

		public bool IsPointerOverGameObject(int pointerId)
		{
			return hostPointerOverUI;
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			this.eventSystem = eventSystem;
		}

		public EventSystem eventSystem { get; private set; }
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData() : this(EventSystem.current)
		{
		}

		public PointerEventData(EventSystem eventSystem) : base(eventSystem)
		{
			clickCount = 1;
		}

		public Vector2 position { get; set; }
		public int clickCount { get; set; }
		public GameObject pointerEnter { get; set; }
		public GameObject pointerPress { get; set; }
		public GameObject pointerDrag { get; set; }
		public bool dragging { get; set; }
		public InputButton button { get; set; }
	}

	public interface IEventSystemHandler
	{
	}

	public interface IPointerEnterHandler : IEventSystemHandler
	{
		void OnPointerEnter(PointerEventData eventData);
	}

	public interface IPointerExitHandler : IEventSystemHandler
	{
		void OnPointerExit(PointerEventData eventData);
	}

	public interface IPointerDownHandler : IEventSystemHandler
	{
		void OnPointerDown(PointerEventData eventData);
	}

	public interface IPointerUpHandler : IEventSystemHandler
	{
		void OnPointerUp(PointerEventData eventData);
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick(PointerEventData eventData);
	}

	public interface IBeginDragHandler : IEventSystemHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IDragHandler : IEventSystemHandler
	{
		void OnDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler : IEventSystemHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}

	public interface IDropHandler : IEventSystemHandler
	{
		void OnDrop(PointerEventData eventData);
	}

	/// <summary>
	/// Delivers an event to the handler components of an object, as Unity's ExecuteEvents does:
	/// Execute calls every active and enabled component of the object that implements T;
	/// ExecuteHierarchy walks up from the object to the first one that has such a handler.
	/// </summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IBeginDragHandler> beginDragHandler { get { return (h, d) => h.OnBeginDrag((PointerEventData)d); } }
		public static EventFunction<IDragHandler> dragHandler { get { return (h, d) => h.OnDrag((PointerEventData)d); } }
		public static EventFunction<IEndDragHandler> endDragHandler { get { return (h, d) => h.OnEndDrag((PointerEventData)d); } }
		public static EventFunction<IDropHandler> dropHandler { get { return (h, d) => h.OnDrop((PointerEventData)d); } }

		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> result = new List<T>();
			if (target == null || !target.activeInHierarchy) return result;
			foreach (Component c in target.GetComponents<Component>()) {
				Behaviour b = c as Behaviour;
				if (c is T && (b == null || b.enabled)) result.Add((T)(object)c);
			}
			return result;
		}

		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> handlers = Handlers<T>(target);
			foreach (T h in handlers) functor(h, eventData);
			return handlers.Count > 0;
		}

		public static GameObject GetEventHandler<T>(GameObject root) where T : IEventSystemHandler
		{
			for (Transform t = root == null ? null : root.transform; t != null; t = t.parent) {
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			}
			return null;
		}

		public static GameObject ExecuteHierarchy<T>(GameObject root, BaseEventData eventData, EventFunction<T> callbackFunction) where T : IEventSystemHandler
		{
			GameObject handler = GetEventHandler<T>(root);
			if (handler != null) Execute(handler, eventData, callbackFunction);
			return handler;
		}
	}
}
