/*
 * Holds global combat tuning values marked with the Design attribute: the resistance cap and the
 * base hit, dodge and critical chances.
 */
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage.Combat
{
	public static class BattleDesignData
	{
		[Design]
		public static int maximumResistance = 75;

		[Design]
		public static int baseHitChance = 100;

		[Design]
		public static int baseDodgeChance = 0;

		[Design]
		public static int baseCriticalHitChance = 5;

		[Design]
		public static int baseCriticalHitDamagePercent = 100;
	}
}
