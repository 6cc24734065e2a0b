/*
 * Offers the low-wellbeing topic whenever the player's Wellbeing is at or below veryLowThreshold,
 * loaded from a JSON resource; the topic string is ignored, so both checks return the same result
 * for any topic.
 */
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerPlayerWellbeing : TopicTracker
	{
		[SerializeField]
		int veryLowThreshold;

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			return Game.Instance.player.Wellbeing <= veryLowThreshold;
		}
		public override bool IsValidForDialogueLine(string topic)
		{
			return IsTopicValid(topic);
		}
		public override void LoadDesignData()
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerPlayerWellbeing>(ResourceLoader.GetFileContents("Data/DynamicDialogue/PlayerWellbeingTracker"));

			veryLowThreshold = testTracker.veryLowThreshold;
		}
	}

}
