// Stand-in for the Unity engine's UI package (UnityEngine.UI): Selectable and the controls the game uses
// (Button, Toggle with ToggleGroup, Slider, Scrollbar, InputField). The values are held and the change
// events call their listeners as in Unity; nothing is drawn and no input arrives headless.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct SpriteState
	{
		public Sprite pressedSprite { get; set; }
	}

	public struct ColorBlock
	{
		public Color normalColor { get; set; }
		public Color disabledColor { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		private Image m_Image;

		public bool interactable { get; set; } = true;
		public SpriteState spriteState { get; set; }
		public ColorBlock colors { get; set; } = new ColorBlock { normalColor = Color.white, disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f) };

		// The target graphic is set in the scene; without one the Image on the same object stands in.
		public Image image
		{
			get => m_Image != null ? m_Image : GetComponent<Image>();
			set => m_Image = value;
		}

		public virtual void Select()
		{
			EventSystem.current.SetSelectedGameObject(gameObject);
		}
	}

	public class Button : Selectable
	{
		[System.Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		[System.Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();

		private bool m_IsOn;
		private ToggleGroup m_Group;

		public bool isOn
		{
			get => m_IsOn;
			set => Set(value, true);
		}

		public ToggleGroup group
		{
			get => m_Group;
			set
			{
				m_Group?.Unregister(this);
				m_Group = value;
				m_Group?.Register(this);
				if (m_IsOn)
					m_Group?.TurnOthersOff(this, true);
			}
		}

		public void SetIsOnWithoutNotify(bool value)
		{
			Set(value, false);
		}

		private void Set(bool value, bool notify)
		{
			if (m_IsOn == value)
				return;
			m_IsOn = value;
			if (value)
				m_Group?.TurnOthersOff(this, notify);
			if (notify)
				onValueChanged.Invoke(value);
		}
	}

	// Keeps at most one of its toggles on: turning one on turns the others off.
	public class ToggleGroup : UIBehaviour
	{
		private readonly List<Toggle> m_Toggles = new List<Toggle>();

		internal void Register(Toggle toggle)
		{
			if (!m_Toggles.Contains(toggle))
				m_Toggles.Add(toggle);
		}

		internal void Unregister(Toggle toggle)
		{
			m_Toggles.Remove(toggle);
		}

		internal void TurnOthersOff(Toggle on, bool notify)
		{
			foreach (Toggle toggle in m_Toggles.ToArray())
			{
				if (toggle == on)
					continue;
				if (notify)
					toggle.isOn = false;
				else
					toggle.SetIsOnWithoutNotify(false);
			}
		}

		public Toggle GetFirstActiveToggle()
		{
			return m_Toggles.Find(t => t.isOn);
		}
	}

	public class Slider : Selectable
	{
		[System.Serializable]
		public class SliderEvent : UnityEvent<float> { }

		private float m_MinValue;
		private float m_MaxValue = 1f;
		private float m_Value;

		public SliderEvent onValueChanged { get; set; } = new SliderEvent();

		public float minValue
		{
			get => m_MinValue;
			set { m_MinValue = value; Set(m_Value, true); }
		}

		public float maxValue
		{
			get => m_MaxValue;
			set { m_MaxValue = value; Set(m_Value, true); }
		}

		public virtual float value
		{
			get => m_Value;
			set => Set(value, true);
		}

		public virtual void SetValueWithoutNotify(float input)
		{
			Set(input, false);
		}

		private void Set(float input, bool notify)
		{
			float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
			if (m_Value == newValue)
				return;
			m_Value = newValue;
			if (notify)
				onValueChanged.Invoke(newValue);
		}
	}

	public class Scrollbar : Selectable
	{
		private float m_Value;
		private float m_Size = 0.2f;

		public float value
		{
			get => m_Value;
			set => m_Value = Mathf.Clamp01(value);
		}

		public float size
		{
			get => m_Size;
			set => m_Size = Mathf.Clamp01(value);
		}
	}

	public class InputField : Selectable
	{
		// No keyboard focus headless.
		public bool isFocused => false;
	}
}
