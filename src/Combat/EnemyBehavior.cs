using System.Collections.Generic;
using System.Linq;
using Defiance;
using Newtonsoft.Json;
using UnityEngine;

namespace Archmage.Combat
{
	//these rank the possibilities within each team
	//how should each team prefer to behave?
	//How do they measure relative success?
	//This also handles cost vs gain (assuming linear relationships).
	public class EnemyBehavior
	{
		[System.Serializable]
		class EnemyBehaviorData
		{
			public List<string> possibilities;
			public List<Tradeoff> tradeOffs;
		}

		[System.Serializable]
		class Tradeoff
		{
			public string goal;
			public string cost;
		}
		
		EnemyBehaviorData data;

		private string name;

		/// <summary>
		/// Reads a JSON profile from Resources under Data/Battle/AI/ and returns null when the
		/// asset is missing, so callers must handle a null behavior.
		/// </summary>
		public static EnemyBehavior Load(string fileName)
		{
			string filePath = "Data/Battle/AI/" + fileName;
			var textAsset = Resources.Load<TextAsset>(filePath);
			if (textAsset == null)
			{
				DLogger.Error("Unable to find EnemyBehavior template at: " + filePath);
				return null;
			}

			EnemyBehavior behavior = new EnemyBehavior();
			behavior.data = JsonUtility.FromJson<EnemyBehaviorData>(textAsset.text);
			// Both rankings are built here, before any GetPriority call, because GetPriority reads
			// the two dictionaries they fill.
			behavior.RankTradeoffs();
			behavior.RankPossibilities();
			behavior.name = fileName;
			return behavior;
		}

		Dictionary<string, Dictionary<string, int>> rankedTradeoffs;
		Dictionary<string, int> rankedOutcomes;

		/// <summary>
		/// Priority of higher is better.
		/// </summary>
		public int GetPriority(List<string> subOutcomes)
		{
			//take those outcomes, going from top down, and test for each one
			//if that outcome can be traded off for anything below it
			//if it can, remove it. Repeat. If it can't, move down.
			//Looking for the "goal" against everything beneath it.
			//tricky part is that there might be a tie, like "Attacked Obstacle,
			//Used Unique Ability, and DealtHeavyDamageInPosition" don't help
			//judge the result because the enemy doesn't care about those things
			//at all.
			//note that cost and gain aren't punished relatively, so we don't have to
			//worry about that part (e.g. 200 damage taken is the same as 150 or 300), in fact,
			//we'd simply rank out all negative outcomes and just look at the best.

			var positiveOutcome = GetMostPositive(subOutcomes);
			var negativeOutcome = GetMostNegative(subOutcomes);

			// An outcome pair that no tradeoff lists scores -1, the same value the caller starts
			// its highest-priority search from.
			if (!rankedTradeoffs.ContainsKey(positiveOutcome) || !rankedTradeoffs[positiveOutcome].ContainsKey(negativeOutcome))
			{
				DLogger.Error($"Couldn't find a ranking for ({positiveOutcome}, {negativeOutcome}). Will be prioritized last.", ErrorSeverity.Severe, ProcessTag.AI);
				return -1;
			}

			return rankedTradeoffs[positiveOutcome][negativeOutcome];
		}

		void RankTradeoffs()
		{
			rankedTradeoffs = new Dictionary<string, Dictionary<string, int>>();
			var tradeoffs = data.tradeOffs;
			// The list is reversed first, so the last tradeoff in the file gets priority 0 and the
			// first gets the highest value. With three entries, the first scores 2.
			tradeoffs.Reverse();
			var priority = 0;
			foreach (var tradeoff in tradeoffs)
			{
				var goal = tradeoff.goal;
				var cost = tradeoff.cost;

				if (!rankedTradeoffs.ContainsKey(goal))
				{
					rankedTradeoffs.Add(goal, new Dictionary<string, int>());
				}

				// A repeated goal and cost pair keeps the priority of whichever entry comes later
				// in the loop.
				rankedTradeoffs[goal][cost] = priority;

				priority++;
			}
		}

		void RankPossibilities()
		{
			rankedOutcomes = new Dictionary<string, int>();
			var possibilities = data.possibilities;
			for (var i = 0; i < possibilities.Count; i++)
			{
				var possibility = possibilities[i];
				// The first possibility in the file gets the highest rank. With four entries the
				// ranks are 4, 3, 2, 1.
				var rank = possibilities.Count - i;
				rankedOutcomes[possibility] = rank;
			}
		}

		string GetMostPositive(List<string> options)
		{
			//get the options that are actually in it.
			var actualOptions = options.Where(x => rankedOutcomes.ContainsKey(x));

			// The profile must list the neutral outcome among its possibilities, or this lookup
			// throws.
			var neutralRank = rankedOutcomes[TurnOutcomes.neutralOutcome];

			var levelOfNeutral = actualOptions.Where(x => rankedOutcomes[x] >= neutralRank);

			// Among outcomes ranked at or above neutral, this takes the highest-ranked one.
			var mostPositiveOption = levelOfNeutral.OrderBy(x => rankedOutcomes[x]).LastOrDefault();

			// When nothing qualifies, the result falls back to the neutral outcome.
			return mostPositiveOption ?? TurnOutcomes.neutralOutcome;
		}

		string GetMostNegative(List<string> options)
		{
			//get the options that are actually in it.
			var actualOptions = options.Where(x => rankedOutcomes.ContainsKey(x));

			var neutralRank = rankedOutcomes[TurnOutcomes.neutralOutcome];

			var levelOfNeutral = actualOptions.Where(x => rankedOutcomes[x] <= neutralRank);

			// Among outcomes ranked at or below neutral, this takes the lowest-ranked one.
			var mostPositiveOption = levelOfNeutral.OrderBy(x => rankedOutcomes[x]).FirstOrDefault();

			return mostPositiveOption ?? TurnOutcomes.neutralOutcome;
		}

		public override string ToString()
		{
			return name;
		}
	}
}
