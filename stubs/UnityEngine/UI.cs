// Stand-in for Unity 4.6's UnityEngine.UI (uGUI): the components the game's screens hold and set.
// They keep the values set on them (texts, sprites, colours, slider and scroll positions, layout
// sizes) for the host to read; nothing is laid out or drawn. Without a layout pass a Scrollbar's
// size stays what the scene gave it (default 1: the content fits in its view).
using UnityEngine.EventSystems;

namespace UnityEngine
{
	/// <summary>The root of a UI; in Unity it lives in UnityEngine, not UnityEngine.UI.</summary>
	public sealed class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public abstract class Graphic : UIBehaviour
	{
		Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public RectTransform rectTransform { get { return GetComponent<RectTransform>(); } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
	}

	public class Image : MaskableGraphic
	{
		Sprite m_Sprite;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
	}

	public class Selectable : UIBehaviour
	{
		bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable
	{
	}

	public class Slider : Selectable
	{
		float m_Value = 0f;

		public virtual float value { get { return m_Value; } set { Set(value); } }

		void Set(float input)
		{
			m_Value = Mathf.Clamp01(input);
		}
	}

	public class Scrollbar : Selectable
	{
		float m_Size = 1f;
		float m_Value = 0f;

		public float size { get { return m_Size; } set { m_Size = Mathf.Clamp01(value); } }

		public float value { get { return m_Value; } set { m_Value = Mathf.Clamp01(value); } }
	}

	/// <summary>
	/// Keeps its normalized positions in 0..1 (1 = top or right end) and passes them on to its
	/// scrollbars, as the real one does when content is larger than the view.
	/// </summary>
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public bool horizontal = true;
		public bool vertical = true;
		public Scrollbar horizontalScrollbar;
		public Scrollbar verticalScrollbar;

		float m_Horizontal = 0f;
		float m_Vertical = 1f;

		public float horizontalNormalizedPosition {
			get { return m_Horizontal; }
			set {
				m_Horizontal = Mathf.Clamp01(value);
				if (horizontalScrollbar != null) horizontalScrollbar.value = m_Horizontal;
			}
		}

		public float verticalNormalizedPosition {
			get { return m_Vertical; }
			set {
				m_Vertical = Mathf.Clamp01(value);
				if (verticalScrollbar != null) verticalScrollbar.value = m_Vertical;
			}
		}

	}

	public class LayoutElement : UIBehaviour
	{
		public float minWidth = -1f;
		public float minHeight = -1f;
	}

	public class ContentSizeFitter : UIBehaviour
	{
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
