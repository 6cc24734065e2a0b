/*
 * Data for a character label: its display text, the character, and a tooltip evaluate value that
 * defaults to null when omitted.
 */
using Archmage.DataStructure;

namespace Archmage.UI
{
	public class UICharacterLabelData
	{
		public string text;
		public Character character;
		public EvaluateValue tooltipEvaluate;
		public UICharacterLabelData(string text, Character character, EvaluateValue tooltipEvaluate = null)
		{
			this.text = text;
			this.character = character;
			this.tooltipEvaluate = tooltipEvaluate;
		}
	}
}
