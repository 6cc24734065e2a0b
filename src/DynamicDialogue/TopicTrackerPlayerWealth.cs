/*
 * Marks the player's gold total as low or high against two thresholds loaded from a JSON resource.
 * IsTopicValid accepts the topic when either extreme holds, and IsValidForDialogueLine then picks
 * WealthLow or WealthHigh, ignoring case.
 */
using UnityEngine;

using Archmage.GameSaveSystems;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerPlayerWealth : TopicTracker
	{
		[SerializeField]
		int lowThreshold;
		[SerializeField]
		int highThreshold;

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			var playerGold = Game.Instance.player.GetGoldTotal();
			// With lowThreshold 10 and highThreshold 500, 300 gold is neither, so the topic is not
			// offered.
			return playerGold <= lowThreshold || playerGold >= highThreshold;
		}
		public override bool IsValidForDialogueLine(string topic)
		{
			var playerGold = Game.Instance.player.GetGoldTotal();
			if (topic.Equals("WealthLow", System.StringComparison.OrdinalIgnoreCase))
			{
				return playerGold <= lowThreshold;
			}
			else if (topic.Equals("WealthHigh", System.StringComparison.OrdinalIgnoreCase))
			{
				return playerGold >= highThreshold;
			}

			return false;
		}
		public override void LoadDesignData()
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerPlayerWealth>(ResourceLoader.GetFileContents("Data/DynamicDialogue/PlayerWealthTracker"));

			lowThreshold = testTracker.lowThreshold;
			highThreshold = testTracker.highThreshold;
		}
	}

}
