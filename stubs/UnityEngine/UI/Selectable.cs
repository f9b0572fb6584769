// Stand-in for Unity's Selectable, Button, Slider and Toggle: their state and events, without drawing.
// A control is interactable when its own switch and every enabled CanvasGroup above it allow it. A click
// or submit runs Button.onClick; a click flips a Toggle; Slider.value stays within minValue..maxValue;
// onValueChanged fires when the value changes.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Selectable : UIBehaviour
	{
		bool interactableSelf = true;

		public bool interactable
		{
			get { return interactableSelf; }
			set { interactableSelf = value; }
		}

		public virtual bool IsInteractable()
		{
			if (!interactableSelf)
				return false;
			// The walk goes to the root with no check of CanvasGroup.ignoreParentGroups, which in
			// Unity stops it at that group.
			for (Transform t = transform; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.interactable)
					return false;
			}
			return true;
		}

		public virtual void Select()
		{
			if (EventSystem.current != null)
				EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		ButtonClickedEvent clicked = new ButtonClickedEvent();

		public ButtonClickedEvent onClick
		{
			get { return clicked; }
			set { clicked = value; }
		}

		void Press()
		{
			if (!IsActive() || !IsInteractable())
				return;
			clicked.Invoke();
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			Press();
		}

		public virtual void OnSubmit(BaseEventData eventData)
		{
			Press();
		}
	}

	public class Slider : Selectable
	{
		public class SliderEvent : UnityEvent<float>
		{
		}

		float min = 0f, max = 1f, current = 0f;
		SliderEvent changed = new SliderEvent();

		public RectTransform fillRect { get; set; }

		public SliderEvent onValueChanged
		{
			get { return changed; }
			set { changed = value; }
		}

		public float minValue
		{
			get { return min; }
			set { min = value; Set(current); }
		}

		public float maxValue
		{
			get { return max; }
			set { max = value; Set(current); }
		}

		public virtual float value
		{
			get { return current; }
			set { Set(value); }
		}

		void Set(float input)
		{
			float clamped = Mathf.Clamp(input, min, max);
			if (clamped == current)
				return;
			current = clamped;
			changed.Invoke(current);
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		public class ToggleEvent : UnityEvent<bool>
		{
		}

		bool on;
		ToggleEvent changed = new ToggleEvent();

		public ToggleEvent onValueChanged
		{
			get { return changed; }
			set { changed = value; }
		}

		public bool isOn
		{
			get { return on; }
			set
			{
				if (on == value)
					return;
				on = value;
				changed.Invoke(on);
			}
		}

		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Flips with no ToggleGroup check, unlike Unity, where a group that does not allow
			// switching off keeps its last toggle on.
			if (IsActive() && IsInteractable())
				isOn = !isOn;
		}
	}
}
