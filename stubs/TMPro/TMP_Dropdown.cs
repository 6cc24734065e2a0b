// Stand-in for TextMeshPro (TMPro): the dropdown. Options and the selected index are held; setting the
// value keeps it within the options and raises onValueChanged when it changes.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Dropdown : Selectable
	{
		public class OptionData
		{
			public OptionData() { }

			public OptionData(string text)
			{
				this.text = text;
			}

			public string text { get; set; }
		}

		[System.Serializable]
		public class DropdownEvent : UnityEvent<int> { }

		private int m_Value;

		public List<OptionData> options { get; set; } = new List<OptionData>();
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
