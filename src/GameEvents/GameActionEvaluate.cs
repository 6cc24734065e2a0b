/*
 * Applies data-driven game actions to characters, buffs, inventory and the game clock, where each
 * action is a Type and a string Value. Numeric actions read Value through GetValueRange, which
 * accepts a single number or a "low<>high" pair, and then roll a random amount in that range with
 * the shared utility.random generator.
 */
using Archmage.GameSaveSystems;
using Defiance;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Archmage.GameEvents
{
	[Serializable]
	public class GameActionEvaluate
	{
		public string Type;
		public string Value;
	}

	public static class GameActionEvaluateExtensions
	{
		/// <summary>
		/// Matches a "low&lt;&gt;high" pair such as "-5&lt;&gt;10"; each side may hold digits,
		/// minus signs and dots.
		/// </summary>
		static Regex rangeTest = new Regex(@"^([\-\d\.]+)<>([\-\d\.]+)$");
		/// <summary>
		/// "2&lt;&gt;5" gives Range(2, 5) and "3" gives Range(3, 3); a Value such as "Max" that
		/// fits neither form returns null.
		/// </summary>
		public static Range GetValueRange(this GameActionEvaluate e)
		{
			var result = rangeTest.Match(e.Value);
			if (result.Success)
			{
				var low = utility.ParseFloatSafely(result.Groups[1].Value);
				var high = utility.ParseFloatSafely(result.Groups[2].Value);

				return new Range(low, high);
			} else if (utility.TryParseFloatSafely(e.Value, out float val)) {
				return new Range(val, val);
			}

			return null;
		}

		public static int GetValueInt(this GameActionEvaluate e)
		{
			// The TryParse result is ignored, so a Value that is not an integer yields 0.
			int.TryParse(e.Value, out int value);
			return value;
		}

		public static void AddBuff(this GameActionEvaluate gameActionEvaluate, BuffManager target)
		{
			var buff = Buff.CreateFromTemplateId(gameActionEvaluate.Value);
			target.AddBuff(buff);
		}

		public static void AdjustWellbeing(this GameActionEvaluate gameActionEvaluate, Character target)
		{
			var val = gameActionEvaluate.GetValueRange().GetRandomFloat(utility.random);
			target.Wellbeing += val;
		}

		public static void AdjustHP(this GameActionEvaluate gameActionEvaluate, Character target)
		{
			// "Max" sets HP to MaxHP outright instead of adding a rolled amount.
			if (gameActionEvaluate.Value == "Max")
			{
				target.HP = target.MaxHP;
				return;
			}

			var val = gameActionEvaluate.GetValueRange().GetRandomFloat(utility.random);
			target.HP += val;
		}

		public static void HealInjury(this GameActionEvaluate gameActionEvaluate, Character target)
		{
			if (gameActionEvaluate.Value == "Max")
			{
				target.buffs.HealAllHealableBuffs();
				return;
			}

			// "Max" is the only Value this action accepts; any other Value throws.
			throw new Exception($"No other options available yet for HealInjury!");
		}

		public static void AdjustGold(this GameActionEvaluate gameActionEvaluate, Character target)
		{
			var val = gameActionEvaluate.GetValueRange().GetRandomInt(utility.random);
			// A positive roll adds gold and a negative roll removes its absolute value, so
			// "-10<>-5" removes between 5 and 10; a roll of zero leaves the inventory unchanged.
			if (val > 0)
			{
				target.inventory.AddGold(val);
			}

			if (val < 0)
			{
				target.inventory.RemoveGold(-val);
			}
		}

		public static void PassTime(this GameActionEvaluate gameActionEvaluate)
		{
			var val = gameActionEvaluate.GetValueRange().GetRandomInt(utility.random);
			Game.Instance.PassMinutes((ulong)val);
		}

		public static void Die(this GameActionEvaluate gameActionEvaluate, Character target)
		{
			target.Die(Game.Instance.Now, "Died.");
		}

		public static void AdjustNourishment(this GameActionEvaluate gameActionEvaluate, Character target)
		{
			var val = gameActionEvaluate.GetValueRange().GetRandomInt(utility.random);
			target.Hunger += val;
		}





	}
}
