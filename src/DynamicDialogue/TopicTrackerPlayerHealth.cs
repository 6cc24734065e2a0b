/*
 * Offers the low-health topic whenever the player's HP is at or below veryLowThreshold, read from
 * a JSON resource; the topic string is ignored, so both checks give the same answer for any topic.
 */
using Archmage.GameSaveSystems;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerPlayerHealth : TopicTracker
	{
		[SerializeField]
		int veryLowThreshold;

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			return Game.Instance.player.HP <= veryLowThreshold;
		}
		public override bool IsValidForDialogueLine(string topic)
		{
			return IsTopicValid(topic);
		}
		public override void LoadDesignData()
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerPlayerHealth>(ResourceLoader.GetFileContents("Data/DynamicDialogue/PlayerHealthTracker"));

			veryLowThreshold = testTracker.veryLowThreshold;
		}
	}

}
