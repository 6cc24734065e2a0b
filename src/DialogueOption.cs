/*
 * One player reply in a dialogue, carrying its text, prerequisites, effects and the node to move
 * to next. GetNext runs an optional skill check and queues an event card showing the roll, then
 * picks the failure node when the check fails. The success or failure events fire later, when that
 * card is closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{

	public class DialogueOption
	{
		public string text;
		public DialogueNode next;
		public DialogueNode nextFailed;
		public SkillCheck skillCheck;
		public int optionUsedCount;
		public DialogueNode parent;

		public string altText = "Option";
		public List<QuestEffect> effects = new List<QuestEffect>();
		public List<QuestCondition> prerequisites = new List<QuestCondition>();

		public event Action OnCheckSuccess;

		public event Action OnCheckFail;

		/// <summary>
		/// Without a skill check the result is always next; with one, a new roll happens on every
		/// call.
		/// </summary>
		public DialogueNode GetNext()
		{
			if (skillCheck != null)
			{
				var check = PerformSkillCheck();
				if (check.Fail)
				{
					return nextFailed;
				}
			}
			return next;

		}

		private SkillTestResult PerformSkillCheck()
		{
			var check = skillCheck.Perform();

			EventCardManager.QueueEventCard(
				new EventCardData(
				"Persuasion Check",
				skillCheck.GetCardImage(),
				"Persuasion Check: Quest Extension",
				EventCardAction.None,
				null,
				"",
				true,
				check.resultString,
				check.total.ToString(),
				check.resultLabels,
				check.DisplayDifficulty
			)
			{
				onClose = OnClose,
				payload = check
			});

			return check;
		}

		/// <summary>
		/// Close callback for the card; the payload is the SkillTestResult attached when the card
		/// was queued.
		/// </summary>
		private void OnClose(object payload)
		{
			if (((SkillTestResult)payload).Success)
			{
				OnCheckSuccess?.Invoke();
			}
			else
			{
				OnCheckFail?.Invoke();
			}
		}

		public string GetText(Quest quest)
		{
			return TextGen.Instance.Replace(text, altText, quest.GetContext(this));
		}

		public void SetText(string value)
		{
			text = value;
		}

		public bool IsAvailable(Quest quest)
		{
			if (prerequisites == null)
			{
				return true;
			}

			// Null entries count as met, so a list holding only nulls leaves the option available.
			return prerequisites.All(x => x?.IsMet(this, quest) ?? true);
		}

		public void ApplyEffects(Quest quest)
		{
			if (effects != null)
			{
				foreach (var effect in effects)
				{
					effect?.Execute(quest);
				}
			}
			// Counted even when effects is null.
			optionUsedCount++;
		}
	}
}
