/*
 * Holds one line of dialogue with its emotion and reply options; GetText fills in keywords using
 * the quest's context for this node.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
	public class DialogueNode
	{
		public string text;
		public string altText;
		public Archmage.Bard.Shared.Emotion emotion;
		public List<DialogueOption> options = new List<DialogueOption>();

		public string GetText(Quest quest)
		{
			return TextGen.Instance.ReplaceAndTagKeywords(text, altText, quest.GetContext(this));
		}
	}
}
