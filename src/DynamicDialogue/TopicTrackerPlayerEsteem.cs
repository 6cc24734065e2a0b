/*
 * Sorts the esteem of the town at the player's position into high, medium and low bands, using two
 * thresholds loaded from a JSON resource. IsTopicValid answers for the topics VeryHighEsteem,
 * MediumEsteem and LowEsteem. IsValidForDialogueLine answers the same bands under EsteemHigh,
 * EsteemMedium and EsteemLow. Both methods match names exactly and return false when the player is
 * not in a town.
 */
using UnityEngine;
using Archmage.GameSaveSystems;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerPlayerEsteem : TopicTracker
	{
		[SerializeField]
		int veryHighThreshold;
		[SerializeField]
		int mediumThreshold;

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}
			var player = Game.Instance.player;
			var town = Game.Instance.world.GetTown(player.currentLocation.Position);
			if (town == null)
			{
				return false;
			}

			if (topic == "VeryHighEsteem")
			{
				return town.Esteem >= veryHighThreshold;
			}
			else if (topic == "MediumEsteem")
			{
				// With veryHighThreshold 50 and mediumThreshold 20, esteem 35 is medium, 50 is
				// very high and 19 is low; the bands meet without gaps or overlap when
				// mediumThreshold is below veryHighThreshold.
				return town.Esteem >= mediumThreshold && town.Esteem < veryHighThreshold;
			}
			else if (topic == "LowEsteem")
			{
				return town.Esteem < mediumThreshold;
			}

			return false;
		}
		public override bool IsValidForDialogueLine(string topic)
		{
			var player = Game.Instance.player;
			if (topic == "EsteemHigh")
			{
				var town = Game.Instance.world.GetTown(player.currentLocation.Position);
				if (town == null)
				{
					return false;
				}

				return town.Esteem >= veryHighThreshold;
			}
			else if (topic == "EsteemMedium")
			{
				var town = Game.Instance.world.GetTown(player.currentLocation.Position);
				if (town == null)
				{
					return false;
				}

				return town.Esteem >= mediumThreshold && town.Esteem < veryHighThreshold;
			}
			else if (topic == "EsteemLow")
			{
				var town = Game.Instance.world.GetTown(player.currentLocation.Position);
				if (town == null)
				{
					return false;
				}

				return town.Esteem < mediumThreshold;
			}

			return false;
		}
		public override void LoadDesignData()
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerPlayerEsteem>(ResourceLoader.GetFileContents("Data/DynamicDialogue/PlayerEsteemTracker"));

			veryHighThreshold = testTracker.veryHighThreshold;
			mediumThreshold = testTracker.mediumThreshold;
		}


	}

}
