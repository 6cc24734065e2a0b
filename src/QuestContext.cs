/*
 * Resolves dotted queries against named sources: quest variables, the quest, self and the default
 * text-generation sources. The first segment picks the source, case-insensitively, and the rest is
 * read or written on it. An unknown or null source is logged, reads then give null, 0 or 0f, and
 * writes do nothing.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.ObjectDataAccess;

namespace Archmage
{
	public class QuestContext : ITextGenContext
	{
		public Quest quest;
		/// <summary>
		/// Read as the "self" source; constraints cast it to Character, Town or Location.
		/// </summary>
		public object self;

		public QuestContext(Quest quest, object self)
		{
			this.quest = quest;
			this.self = self;
		}

		public object Get(string query)
		{
			var source = GetSource(query, out string remainingQuery);
			return source?.GetObjectData(remainingQuery);
		}

		public int GetInt(string query)
		{
			var source = GetSource(query, out string remainingQuery);
			return source?.GetObjectDataAsInt(remainingQuery) ?? 0;
		}

		public float GetFloat(string query)
		{
			var source = GetSource(query, out string remainingQuery);
			return source?.GetObjectDataAsFloat(remainingQuery) ?? 0f;
		}

		public void Set(string query, object value)
		{
			var source = GetSource(query, out string remainingQuery);
			if (source == null)
				return;

			source.SetObjectData(remainingQuery, value);
		}

		public void SetFloat(string query, float value)
		{
			var source = GetSource(query, out string remainingQuery);
			if (source == null)
				return;

			source.SetObjectDataNumeric(remainingQuery, value);
		}

		private object GetSource(string query, out string remainingQuery)
		{
			remainingQuery = query;

			// "self.hometown" gives source "self" and remainder "hometown"; a query with no dot
			// leaves the whole query as both source name and remainder.
			string[] dataSplit = query.Split('.', 2);
			string sourceName = dataSplit.FirstOrDefault();
			string restOfQuery = dataSplit.LastOrDefault();

			sourceName = sourceName.ToLower();

			if (sourceName == "")
			{
				DLogger.Error("Couldn't determine the source for the query: " + query + ". You must always specify a source.", ProcessTag.Quests);
				return null;
			}

			var sources = GetAvailableSources();
			if (sources.ContainsKey(sourceName))
			{
				remainingQuery = restOfQuery;
				var sourceValue = sources[sourceName];

				if (sourceValue == null)
				{
					DLogger.Error($"\"{sourceName}\" is null. Can't evaluate {query}.", ProcessTag.Quests);
					return null;
				}

				return sourceValue;
			}

			DLogger.Error(sourceName + " isn't a source. Can't evaluate " + query + ".", ProcessTag.Quests);
			return null;
		}

		public Dictionary<string, object> GetAvailableSources()
		{
			// Rebuilt on every lookup. Dictionary.Add throws if two variable keys differ only in
			// case, or a key matches "quest", "self" or a default source name.
			Dictionary<string, object> localSources = (this as ITextGenContext).GetDefaultSources();

			foreach (var (key, value) in quest.variables)
			{
				var lowerKey = key.ToLower();
				localSources.Add(lowerKey, value);
			}
			localSources.Add("quest", quest);
			localSources.Add("self", self);

			return localSources;
		}

    public static ITextGenContext GetRandom()
    {
      // Falls back to a quest picked from a random active world quest source when the active-quest
      // pick is null.
      var quest = QuestSystem.Instance.activeQuests.ChooseOne()
        ?? Game.Instance.worldQuestSources.activeSources.ChooseOne().PickQuest(utility.random);
      return quest.GetContext();
    }
  }
}
