// Stand-in for TextMeshPro (TMPro): the dropdown. Options and the selected index are held; setting the
// value keeps it within the options and raises onValueChanged when it changes. The options are serialized (m_Options),
// as a scene or prefab gives them.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable
	{
		[Serializable]
		public class OptionData
		{
			public OptionData() { }

			public OptionData(string text)
			{
				this.text = text;
			}

			[SerializeField] private string m_Text;

			public string text { get => m_Text; set => m_Text = value; }
		}

		[System.Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		private int m_Value;

		[SerializeField] private List<OptionData> m_Options = new List<OptionData>();

		public List<OptionData> options { get => m_Options; set => m_Options = value; }
		public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

		public int value
		{
			get => m_Value;
			set
			{
				int newValue = Mathf.Max(0, Mathf.Min(value, options.Count - 1));
				if (m_Value == newValue)
					return;
				m_Value = newValue;
				onValueChanged.Invoke(m_Value);
			}
		}

		public void AddOptions(List<string> options)
		{
			foreach (string option in options)
				this.options.Add(new OptionData(option));
		}

		public void ClearOptions()
		{
			options.Clear();
			m_Value = 0;
		}

		// Shows the selected option's text on the caption; there is no caption headless.
		public void RefreshShownValue() { }
	}
}
