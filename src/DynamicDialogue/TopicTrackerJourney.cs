/*
 * Tracks the two most recent distinct towns the player has visited and reports the journey topic
 * when they lie at least hexDistance hexes apart. The constructor hooks Town.OnTownVisited so that
 * every visit runs ProcessTownVisited. Positions of -1 mean "no town yet" after LoadData or
 * Dispose.
 */
using Archmage.GameSaveSystems;
using TMPro;
using UnityEngine;

namespace Archmage.DynamicDialogue
{
	[System.Serializable]
	public class TopicTrackerJourney : TopicTracker
	{
		[SerializeField]
		int hexDistance;
		Vector2Int recentTownPosition;
		Vector2Int lastTownPosition;

		public TopicTrackerJourney()
		{
			Town.OnTownVisited += ProcessTownVisited;
		}
		~TopicTrackerJourney()
		{
			Town.OnTownVisited -= ProcessTownVisited;
		}

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			// Any -1 coordinate means fewer than two towns are known, so no distance can be
			// measured.
			if(recentTownPosition.x == -1 || recentTownPosition.y == -1 || lastTownPosition.x == -1 || lastTownPosition.y == -1)
			{
				return false;
			}
			if (Game.Instance == null)
			{
				return false;
			}
			return Game.Instance.world.DistanceInHexs(recentTownPosition, lastTownPosition) >= hexDistance;
		}
		public override bool IsValidForDialogueLine(string topic)
		{
			return IsTopicValid(topic);
		}

		public override void LoadDesignData() 
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerJourney>(ResourceLoader.GetFileContents("Data/DynamicDialogue/JourneyTracker"));
			// The instance built from JSON only supplies hexDistance; its visit handler is removed
			// so that it does not also react to town visits.
			Town.OnTownVisited -= testTracker.ProcessTownVisited;

			hexDistance = testTracker.hexDistance;
		}

		private void ProcessTownVisited(Town town)
		{
			// Trace: visiting A sets both last and recent to A; visiting B leaves last at A and
			// sets recent to B; visiting C moves B into last; revisiting C changes nothing,
			// because last only moves when the town differs from recent.
			if (lastTownPosition.x == -1 && lastTownPosition.y == -1)
			{
				lastTownPosition = town.Position;
			}
			else if (lastTownPosition != recentTownPosition)
			{
				if (town.Position != recentTownPosition)
				{
					lastTownPosition = recentTownPosition;
				}
			}

			recentTownPosition = town.Position;
		}

		[System.Serializable]
		public class TopicTrackerSaveDataJourney : TopicTrackerSaveData
		{
			public Vector2Int recentTownPosition = new Vector2Int(-1, -1);
			public Vector2Int lastTownPosition = new Vector2Int(-1, -1);
		}

		public TopicTrackerSaveDataJourney SaveData()
		{
			return new TopicTrackerSaveDataJourney() { id = "Journey", recentTownPosition = recentTownPosition, lastTownPosition = lastTownPosition };
		}

		public void LoadData(TopicTrackerSaveDataJourney data)
		{
			if (data == null)
			{
				recentTownPosition = new Vector2Int(-1, -1);
				lastTownPosition = new Vector2Int(-1, -1);
				return;
			}
			recentTownPosition = data.recentTownPosition;
			lastTownPosition = data.lastTownPosition;
		}

		public override void Dispose()
		{
			recentTownPosition = new Vector2Int(-1, -1);
			lastTownPosition = new Vector2Int(-1, -1);
		}
	}

}
