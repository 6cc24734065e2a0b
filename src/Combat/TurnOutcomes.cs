/*
 * Names the outcome strings that TurnPossibility.PredictOutcomes reports, and caches EnemyBehavior
 * instances by file name so each behavior file is read once.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Archmage.Combat
{
	public class TurnOutcomes
	{
		/// <summary>
		/// EnemyBehavior uses this entry's rank in the possibilities list as the line between
		/// positive and negative outcomes.
		/// </summary>
		public const string neutralOutcome = "";
		/// <summary>
		/// These names must match a behavior file's possibilities, because outcomes missing from
		/// that list are dropped when ranking.
		/// </summary>
		public const string usedChargedAttack = "UsedChargeAttack";
		public const string startChargingAttack = "StartedCharging";
		public const string dealtHeavyDamageInPosition = "DealtHeavyDamageInPosition";
		public const string dealtHeavyDamageOutOfPosition = "DealtHeavyDamageOutOfPosition";
		public const string dealtLightDamageInPosition = "DealtLightDamageInPosition";
		public const string dealtLightDamageOutOfPosition = "DealtLightDamageOutOfPosition";
		public const string usedUniqueAbility = "UsedUniqueAbility";
		public const string attackedObstacle = "AttackedObstacle";
		public const string closerToFront = "CloserToFront";
		public const string closerToBack = "CloserToBack";
		public const string inThreatenedSpot = "InThreatenedSpot";
		public const string goesThroughFire = "GoesThroughFire";

		static Dictionary<string, EnemyBehavior> behaviors = new Dictionary<string, EnemyBehavior>();
		public static EnemyBehavior LoadBehavior(string behaviorName)
		{
			// A failed load stores null under the name, so later calls return null without trying
			// again.
			if (!behaviors.ContainsKey(behaviorName))
			{
				var behavior = EnemyBehavior.Load(behaviorName);
				behaviors.Add(behaviorName, behavior);
			}
			return behaviors[behaviorName];
		}
	}
}
