/*
 * Offers the hunger topic whenever the player's Hunger value is at or below veryLowThreshold, read
 * from a JSON resource; the topic string is ignored, so both checks give the same answer for any
 * topic.
 */
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerPlayerNourishment : TopicTracker
	{
		[SerializeField]
		int veryLowThreshold;

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}
			return Game.Instance.player.Hunger <= veryLowThreshold;
		}

		public override bool IsValidForDialogueLine(string topic)
		{
			return IsTopicValid(topic);
		}
		public override void LoadDesignData()
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerPlayerNourishment>(ResourceLoader.GetFileContents("Data/DynamicDialogue/PlayerNourishmentTracker"));

			veryLowThreshold = testTracker.veryLowThreshold;
		}
	}

}
