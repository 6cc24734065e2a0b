/*
 * Remembers, per NPC character id, when the player last greeted them and a few greeting topics
 * used with them, and answers which greeting fits now. The record lives in one static object
 * shared by every instance, so ProcessGreeting and IsTopicARepeat work without an instance while
 * IsValidForDialogueLine reads the same data. Time since the last greeting is sorted into bands
 * bounded by five hour counts that LoadDesignData reads from a JSON resource. SaveData and
 * LoadData pass that static object to and from the save system, and Dispose replaces it with an
 * empty one.
 */
using System.Collections.Generic;
using UnityEngine;
using Archmage.GameSaveSystems;
using Defiance;

namespace Archmage.DynamicDialogue
{

	[System.Serializable]
	public class TopicTrackerGreetings : TopicTracker
	{
		/// <summary>
		/// Static, so every tracker instance and the static helpers see the same greeting history;
		/// LoadData and Dispose swap the whole object out.
		/// </summary>
		static NPCGreetingData data = new NPCGreetingData();

		/// <summary>
		/// Hour counts that mark the band edges; the bands only line up if the counts grow from
		/// hoursVeryRecent to hoursVeryLong.
		/// </summary>
		[SerializeField]
		int hoursVeryRecent;
		[SerializeField]
		int hoursRecent;
		[SerializeField]
		int hoursMedium;
		[SerializeField]
		int hoursLong;
		[SerializeField]
		int hoursVeryLong;

		[System.Serializable]
		public class NPCGreetingData
		{
			public SerializableDictionary<int, GreetingData> greetingData = new SerializableDictionary<int, GreetingData>();
		}

		[System.Serializable]
		public class GreetingData
		{
			public WorldDate lastGreetingDate;
			public List<string> recentTopics = new List<string>();
		}

		public override bool IsTopicValid(string topic)
		{
			if (Game.Instance == null)
			{
				return false;
			}

			return true;
		}

		public override bool IsValidForDialogueLine(string topic)
		{
			var currentNPC = Game.Instance.CurrentNPC;

			// An NPC with no entry counts as a first greeting, and every other topic returns false
			// for such an NPC below.
			if (topic.Equals("FirstTime", System.StringComparison.OrdinalIgnoreCase))
			{
				return data.greetingData.ContainsKey(currentNPC.characterId) == false;
			}

			if (data.greetingData.ContainsKey(currentNPC.characterId) == false)
			{
				return false;
			}

			var greetingData = data.greetingData[currentNPC.characterId];

			// Each cutoff is a moment in the past. With hoursVeryRecent 1 and hoursRecent 24, a
			// greeting 5 hours ago is before the first cutoff and after the second, so only
			// VeryRecent matches.
			var veryRecentTime = Game.Instance.Now.SubtractHours(hoursVeryRecent);
			var recentTime = Game.Instance.Now.SubtractHours(hoursRecent);
			var mediumTime = Game.Instance.Now.SubtractHours(hoursMedium);
			var longTime = Game.Instance.Now.SubtractHours(hoursLong);
			var veryLongTime = Game.Instance.Now.SubtractHours(hoursVeryLong);

			if (topic.Equals("MomentsAgo", System.StringComparison.OrdinalIgnoreCase))
			{
				return greetingData.lastGreetingDate >= veryRecentTime;
			}
			if (topic.Equals("VeryRecent", System.StringComparison.OrdinalIgnoreCase))
			{
				return greetingData.lastGreetingDate < veryRecentTime && greetingData.lastGreetingDate >= recentTime;
			}
			if (topic.Equals("Recent", System.StringComparison.OrdinalIgnoreCase))
			{
				return greetingData.lastGreetingDate < recentTime && greetingData.lastGreetingDate >= mediumTime;
			}
			if (topic.Equals("Medium", System.StringComparison.OrdinalIgnoreCase))
			{
				return greetingData.lastGreetingDate < mediumTime && greetingData.lastGreetingDate >= longTime;
			}
			if (topic.Equals("Long", System.StringComparison.OrdinalIgnoreCase))
			{
				return greetingData.lastGreetingDate < longTime && greetingData.lastGreetingDate >= veryLongTime;
			}
			if (topic.Equals("VeryLong", System.StringComparison.OrdinalIgnoreCase))
			{
				return greetingData.lastGreetingDate < veryLongTime;
			}

			return false;
		}

		public static bool IsTopicARepeat(int characterId, string topic)
		{
			if (data.greetingData.ContainsKey(characterId) == false)
			{
				return false;
			}

			return data.greetingData[characterId].recentTopics.Contains(topic);
		}

		public static void ProcessGreeting(int id, string topic)
		{

			if (data.greetingData.ContainsKey(id) == false)
			{
				var newGreetingData = new GreetingData();
				newGreetingData.lastGreetingDate = Game.Instance.Now;
				newGreetingData.recentTopics.Add(topic);
				data.greetingData[id] = newGreetingData;
				return;
			}

			var greetingData = data.greetingData[id];
			greetingData.lastGreetingDate = Game.Instance.Now;
			// The date is updated before this check, so repeating a topic still refreshes the time
			// but leaves the list as it is.
			if (greetingData.recentTopics.Contains(topic))
			{
				return;
			}

			// At most three recent topics are kept; a new one beyond that replaces an entry picked
			// by ChooseOne rather than the oldest.
			if (greetingData.recentTopics.Count < 3)
			{
				greetingData.recentTopics.Add(topic);
			}
			else
			{
				var someTopic = greetingData.recentTopics.ChooseOne();
				greetingData.recentTopics.Remove(someTopic);
				greetingData.recentTopics.Add(topic);
			}
		}

		public override void LoadDesignData() 
		{
			var testTracker = JsonUtility.FromJson<TopicTrackerGreetings>(ResourceLoader.GetFileContents("Data/DynamicDialogue/GreetingsTracker"));

			hoursVeryRecent = testTracker.hoursVeryRecent;
			hoursRecent = testTracker.hoursRecent;
			hoursMedium = testTracker.hoursMedium;
			hoursLong = testTracker.hoursLong;
			hoursVeryLong = testTracker.hoursVeryLong;
		}

		[System.Serializable]
		public class TopicTrackerSaveDataGreetings : TopicTrackerSaveData
		{
			public NPCGreetingData greetingSaveData;
		}

		public TopicTrackerSaveDataGreetings SaveData()
		{
			// The save object refers to the live static data, not a copy.
			return new TopicTrackerSaveDataGreetings() { id = "Greetings", greetingSaveData = data };
		}

		public void LoadData(TopicTrackerSaveDataGreetings loadedData)
		{
			if (loadedData == null)
			{
				data = new NPCGreetingData();
				return;
			}
			data = loadedData.greetingSaveData;
		}

		public override void Dispose()
		{
			data = new NPCGreetingData();
		}
	}

}
