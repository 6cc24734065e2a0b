// Stand-in for TextMeshPro (TMPro): the input field. The text is held; setting it raises onValueChanged
// as in TextMeshPro. No keyboard input arrives headless.
using UnityEngine.Events;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_InputField : Selectable
	{
		public class OnChangeEvent : UnityEvent<string> { }
		public class SubmitEvent : UnityEvent<string> { }
		public class SelectionEvent : UnityEvent<string> { }

		private string m_Text = "";

		public TMP_Text textComponent { get; set; }
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
		public SelectionEvent onSelect { get; set; } = new SelectionEvent();
		public SelectionEvent onDeselect { get; set; } = new SelectionEvent();

		public bool isFocused => false;
		/// <summary>
		/// Both preferred sizes are fixed at 0 in this stub; TextMeshPro measures them from the
		/// text component.
		/// </summary>
		public virtual float preferredWidth => 0f;
		public virtual float preferredHeight => 0f;

		public string text
		{
			get => m_Text;
			set => SetText(value, true);
		}

		public virtual void SetTextWithoutNotify(string input)
		{
			SetText(input, false);
		}

		private void SetText(string value, bool notify)
		{
			value ??= "";
			if (m_Text == value)
				return;
			m_Text = value;
			if (textComponent != null)
				textComponent.text = value;
			if (notify)
				onValueChanged.Invoke(value);
		}
	}
}
