// Stand-in for part of the Unity engine: UnityEngine.UI (Graphic, Image, Text, Selectable, Button, Toggle, Slider), plain
// holders of what is set. A UI component puts its object on a RectTransform.
using UnityEngine.Events;

namespace UnityEngine.UI {
	public abstract class Graphic : MonoBehaviour {
		[SerializeField] Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Image : Graphic {
		[SerializeField] Sprite m_Sprite;
		[SerializeField] float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class Text : Graphic {
		[SerializeField] string m_Text = "";

		public virtual string text { get { return m_Text; } set { m_Text = value; } }
	}

	public class Selectable : MonoBehaviour {
		[SerializeField] bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
	}

	public class Button : Selectable {
		// Listeners added in code are not copied by Instantiate, as in Unity.
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } }

		public class ButtonClickedEvent : UnityEvent { }
	}

	public class Toggle : Selectable {
		[SerializeField] bool m_IsOn;

		public bool isOn { get { return m_IsOn; } set { m_IsOn = value; } }
	}

	public class Slider : Selectable {
		[SerializeField] float m_Value;
		SliderEvent m_OnValueChanged = new SliderEvent();

		// From 0 to 1; a new value is sent to the listeners.
		public float value {
			get { return m_Value; }
			set {
				value = Mathf.Clamp01(value);
				if (value == m_Value) return;
				m_Value = value;
				m_OnValueChanged.Invoke(value);
			}
		}
		public SliderEvent onValueChanged { get { return m_OnValueChanged; } }

		public class SliderEvent : UnityEvent<float> { }
	}
}

namespace UnityEngine.Events {
	public delegate void UnityAction();

	public class UnityEvent {
		UnityAction m_Calls;

		public void AddListener(UnityAction call) { m_Calls += call; }
		public void RemoveAllListeners() { m_Calls = null; }
		public void Invoke() { m_Calls?.Invoke(); }
	}

	public delegate void UnityAction<T0>(T0 arg0);

	public class UnityEvent<T0> {
		UnityAction<T0> m_Calls;

		public void AddListener(UnityAction<T0> call) { m_Calls += call; }
		public void Invoke(T0 arg0) { m_Calls?.Invoke(arg0); }
	}
}
