// Stand-in for UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems: the widgets keep
// their values and raise their events; nothing is drawn or laid out. A click is the host invoking
// onClick or a pointer handler (EngineHost.Click).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	// Listeners run in the order added, after the persistent calls (the inspector's wiring, added
	// by EngineHost.Wire). On Instantiate a clone keeps the persistent calls and the listeners whose
	// target is an object of the cloned hierarchy, pointed at the clones.
	public abstract class UnityEventBase
	{
		internal abstract List<Delegate> Calls { get; }
		internal readonly List<Tuple<Object, System.Reflection.MethodInfo, object[]>> persistent = new List<Tuple<Object, System.Reflection.MethodInfo, object[]>>();

		protected void InvokePersistent()
		{
			foreach (var call in persistent.ToList())
				if (call.Item1 != null)
					call.Item2.Invoke(call.Item1, call.Item3);
		}

		public int GetPersistentEventCount()
		{
			// This counts the listeners added by AddListener, not the persistent calls, while
			// Unity counts only the persistent calls.
			return Calls.Count;
		}

		public void RemoveAllListeners()
		{
			Calls.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		private readonly List<Delegate> _calls = new List<Delegate>();
		internal override List<Delegate> Calls { get { return _calls; } }

		public void AddListener(UnityAction call) { _calls.Add(call); }
		public void RemoveListener(UnityAction call) { _calls.Remove(call); }

		public void Invoke()
		{
			InvokePersistent();
			foreach (UnityAction call in _calls.ToList())
				call();
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		private readonly List<Delegate> _calls = new List<Delegate>();
		internal override List<Delegate> Calls { get { return _calls; } }

		public void AddListener(UnityAction<T0> call) { _calls.Add(call); }
		public void RemoveListener(UnityAction<T0> call) { _calls.Remove(call); }

		public void Invoke(T0 arg0)
		{
			InvokePersistent();
			foreach (UnityAction<T0> call in _calls.ToList())
				call(arg0);
		}
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		private readonly List<Delegate> _calls = new List<Delegate>();
		internal override List<Delegate> Calls { get { return _calls; } }

		public void AddListener(UnityAction<T0, T1> call) { _calls.Add(call); }
		public void RemoveListener(UnityAction<T0, T1> call) { _calls.Remove(call); }

		public void Invoke(T0 arg0, T1 arg1)
		{
			InvokePersistent();
			foreach (UnityAction<T0, T1> call in _calls.ToList())
				call(arg0, arg1);
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class EventSystem : Behaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem) { }
		public bool used { get; private set; }
		public void Use() { used = true; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
		public Vector2 position { get; set; }
		public Vector2 delta { get; set; }
		public GameObject pointerPress { get; set; }
		public int pointerId { get; set; }
	}

	public enum EventTriggerType
	{
		PointerEnter,
		PointerExit,
		PointerDown,
		PointerUp,
		PointerClick
	}

	public class EventTrigger : Behaviour
	{
		[Serializable]
		public class TriggerEvent : UnityEvent<BaseEventData> { }

		[Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		public List<Entry> triggers { get; set; } = new List<Entry>();

		internal void Fire(EventTriggerType type, BaseEventData data)
		{
			foreach (var e in triggers.ToList())
				if (e.eventID == type)
					e.callback.Invoke(data);
		}
	}
}

namespace UnityEngine
{
	public enum RenderMode
	{
		ScreenSpaceOverlay,
		ScreenSpaceCamera,
		WorldSpace
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor { get; set; } = 1f;
		public RenderMode renderMode { get; set; }
		public int sortingOrder { get; set; }
		public bool overrideSorting { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
	}
}

namespace UnityEngine.UI
{
	public abstract class UIBehaviour : Behaviour { }

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		public bool raycastTarget { get; set; } = true;

		public RectTransform rectTransform
		{
			get { return transform as RectTransform; }
		}

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			var c = color;
			c.a = alpha;
			color = c;
		}

		public void SetAllDirty() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
	}

	public class Image : MaskableGraphic
	{
		public enum Type
		{
			Simple,
			Sliced,
			Tiled,
			Filled
		}

		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
		public Type type { get; set; }
		public bool preserveAspect { get; set; }
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color highlightedColor { get; set; }
		public Color pressedColor { get; set; }
		public Color disabledColor { get; set; }
		public float colorMultiplier { get; set; }

		public static ColorBlock defaultColorBlock
		{
			get
			{
				return new ColorBlock
				{
					normalColor = Color.white,
					highlightedColor = new Color(0.96f, 0.96f, 0.96f),
					pressedColor = new Color(0.78f, 0.78f, 0.78f),
					disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f),
					colorMultiplier = 1
				};
			}
		}
	}

	public class Selectable : UIBehaviour
	{
		private Graphic _targetGraphic;

		public bool interactable { get; set; } = true;
		public ColorBlock colors { get; set; } = ColorBlock.defaultColorBlock;

		public Graphic targetGraphic
		{
			get { return _targetGraphic != null ? _targetGraphic : GetComponent<Graphic>(); }
			set { _targetGraphic = value; }
		}

		public Image image
		{
			get { return targetGraphic as Image; }
			set { targetGraphic = value; }
		}

		public bool IsInteractable()
		{
			// Every CanvasGroup up to the root counts, because this stub has no ignoreParentGroups
			// to stop the climb as Unity does.
			for (var t = transform; t != null; t = t.parent)
				foreach (var g in t.GetComponents<CanvasGroup>())
					if (!g.interactable)
						return false;
			return interactable;
		}

		public virtual void Select() { }
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		private bool _isOn;

		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		/// <summary>
		/// Setting isOn does not switch off the other toggles of the group, as Unity's ToggleGroup
		/// does.
		/// </summary>
		public ToggleGroup group { get; set; }

		public bool isOn
		{
			get { return _isOn; }
			set
			{
				if (_isOn == value)
					return;
				_isOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class ToggleGroup : UIBehaviour { }

	public class Slider : Selectable
	{
		[Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float _value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();
		/// <summary>
		/// Changing minValue or maxValue does not clamp the current value again, while Unity
		/// reapplies it.
		/// </summary>
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public bool wholeNumbers { get; set; }

		public float value
		{
			get { return _value; }
			set
			{
				var v = Mathf.Clamp(wholeNumbers ? Mathf.Round(value) : value, minValue, maxValue);
				if (v == _value)
					return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Scrollbar : Selectable
	{
		[Serializable]
		public class ScrollEvent : UnityEvent<float> { }

		private float _value;

		public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();
		public float size { get; set; } = 0.2f;

		public float value
		{
			get { return _value; }
			set
			{
				var v = Mathf.Clamp01(value);
				if (v == _value)
					return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class ScrollRect : UIBehaviour
	{
		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		private Vector2 _normalizedPosition;

		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public Scrollbar horizontalScrollbar { get; set; }
		public Scrollbar verticalScrollbar { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

		public Vector2 normalizedPosition
		{
			get { return _normalizedPosition; }
			set
			{
				if (value == _normalizedPosition)
					return;
				// The value is stored without clamping and the content does not move. Unity
				// derives it from the content and viewport bounds.
				_normalizedPosition = value;
				onValueChanged.Invoke(value);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return _normalizedPosition.x; }
			set { normalizedPosition = new Vector2(value, _normalizedPosition.y); }
		}

		public float verticalNormalizedPosition
		{
			get { return _normalizedPosition.y; }
			set { normalizedPosition = new Vector2(_normalizedPosition.x, value); }
		}

		public void StopMovement()
		{
			velocity = Vector2.zero;
		}
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class OnChangeEvent : UnityEvent<string> { }

		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		private string _text = "";

		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public Graphic placeholder { get; set; }
		public Text textComponent { get; set; }
		public int characterLimit { get; set; }

		public string text
		{
			get { return _text; }
			set
			{
				// characterLimit is not applied here, while Unity cuts text set through this
				// property down to the limit.
				var v = value ?? "";
				if (v == _text)
					return;
				_text = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		[Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		[Serializable]
		public class OptionData
		{
			public OptionData() { }

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
			public Sprite image { get; set; }
		}

		private int _value;

		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();
		public List<OptionData> options { get; set; } = new List<OptionData>();
		public Text captionText { get; set; }

		public int value
		{
			get { return _value; }
			set
			{
				var v = options.Count == 0 ? 0 : Mathf.Clamp(value, 0, options.Count - 1);
				if (v == _value)
					return;
				_value = v;
				RefreshShownValue();
				onValueChanged.Invoke(v);
			}
		}

		public void ClearOptions()
		{
			// Neither clearing nor adding options refreshes captionText here, while Unity's
			// Dropdown refreshes the shown value.
			options.Clear();
			_value = 0;
		}

		public void AddOptions(List<string> texts)
		{
			options.AddRange(texts.Select(t => new OptionData(t)));
		}

		public void AddOptions(List<OptionData> data)
		{
			options.AddRange(data);
		}

		public void RefreshShownValue()
		{
			if (captionText != null && _value < options.Count)
				captionText.text = options[_value].text;
		}
	}

	public class LayoutElement : UIBehaviour
	{
		public bool ignoreLayout { get; set; }
		public float minWidth { get; set; } = -1;
		public float minHeight { get; set; } = -1;
		public float preferredWidth { get; set; } = -1;
		public float preferredHeight { get; set; } = -1;
		public float flexibleWidth { get; set; } = -1;
		public float flexibleHeight { get; set; } = -1;
		public int layoutPriority { get; set; } = 1;
	}

	public class AspectRatioFitter : UIBehaviour
	{
		public float aspectRatio { get; set; } = 1f;
	}

	public class GraphicRaycaster : UIBehaviour { }

	public class HorizontalLayoutGroup : UIBehaviour { }

	public class VerticalLayoutGroup : UIBehaviour { }

	public class GridLayoutGroup : UIBehaviour { }

	public class ContentSizeFitter : UIBehaviour { }
}

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight,
		MiddleLeft,
		MiddleCenter,
		MiddleRight,
		LowerLeft,
		LowerCenter,
		LowerRight
	}
}
