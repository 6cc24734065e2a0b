/*
 * Compares the player's world renown against two thresholds from a JSON resource: at or above
 * veryHighThreshold counts as high, at or below lowThreshold counts as low, and anything in
 * between matches neither. IsTopicValid uses the names VeryHighRenown and LowRenown, while
 * IsValidForDialogueLine uses RenownHigh and RenownLow; both ignore case.
 */
using Archmage.GameSaveSystems;
using Archmage.Legacy;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerPlayerRenown : TopicTracker
	{
		[SerializeField]
		int veryHighThreshold;
		[SerializeField]
		int lowThreshold;

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}
			var player = Game.Instance.player;

			if (topic.Equals("VeryHighRenown", System.StringComparison.OrdinalIgnoreCase))
			{
				// With veryHighThreshold 100 and lowThreshold 10, renown 40 gives false for both
				// topics.
				return player.GetWorldRenown() >= veryHighThreshold;
			}
			else if (topic.Equals("LowRenown", System.StringComparison.OrdinalIgnoreCase))
			{
				return player.GetWorldRenown() <= lowThreshold;
			}

			return false;
		}
		public override bool IsValidForDialogueLine(string topic)
		{
			var player = Game.Instance.player;

			if (topic.Equals("RenownHigh", System.StringComparison.OrdinalIgnoreCase))
			{
				return player.GetWorldRenown() >= veryHighThreshold;
			}
			else if (topic.Equals("RenownLow", System.StringComparison.OrdinalIgnoreCase))
			{
				return player.GetWorldRenown() <= lowThreshold;
			}
			return false;
		}
		public override void LoadDesignData()
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerPlayerRenown>(ResourceLoader.GetFileContents("Data/DynamicDialogue/PlayerRenownTracker"));

			veryHighThreshold = testTracker.veryHighThreshold;
			lowThreshold = testTracker.lowThreshold;
		}
	}

}
