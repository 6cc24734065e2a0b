/*
 * Builds the data a world-cast screen needs from a Spell. GetWorldContextCastingData fills a
 * SpellCastingData with the name, description, cast flags and icon. It passes
 * GetWorldCastingContextDynamicData as a getter instead of a computed value, so the stats for a
 * given school level and power level are built only when that getter is called. The icon is looked
 * up in SpriteCache by the spell's icon key.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
	public static class SpellExtensions
	{
		#region world cast stuff

		/// <summary>
		/// Bundles the short and expanded stat text for one school level and power level into a
		/// SpellCastingDataDynamic.
		/// </summary>
		private static SpellCastingDataDynamic GetWorldCastingContextDynamicData(this Spell spell, int schoolLevel, int powerLevel)
		{
			SpellCastingDataDynamic data = new SpellCastingDataDynamic
			{
				normalStats = spell.GetWorldStats(schoolLevel, powerLevel),
				expandedStats = spell.GetWorldExpandedStats(schoolLevel, powerLevel),
			};

			return data;
		}

		public static SpellCastingData GetWorldContextCastingData(this Spell spell)
		{
			return new SpellCastingData
			{
				name = spell.GetName(),
				description = spell.GetWorldDescription(),
				canCastOnSelf = spell.GetWorldCanCastOnSelf(),
				canCastOnWorld = spell.GetWorldCanCastOnWorld(),
				icon = spell.GetIcon(),
				dynamicDataGetter = spell.GetWorldCastingContextDynamicData,
			};
		}

		public static Sprite GetIcon(this Spell spell)
		{
			return SpriteCache.GetIcon(spell.icon);
		}

		private static string GetWorldDescription(this Spell spell)
		{
			return spell.worldDescription;
		}

		public static bool GetWorldCanCastOnSelf(this Spell spell)
		{
			DLogger.Error("TODO: get real data for Can Cast On Self.");
			return true;
		}

		public static bool GetWorldCanCastOnWorld(this Spell spell)
		{
			DLogger.Error("TODO: get real data for Can Cast On World.");
			return false;
		}

		public static string GetWorldStats(this Spell spell, int schoolLevel, int powerLevel)
		{
			DLogger.Error("TODO: get real data for Stats.");

			return spell.worldDescription;
		}

		public static string GetWorldExpandedStats(this Spell spell, int schoolLevel, int powerLevel)
		{
			DLogger.Error("TODO: get real data for Expanded Stats.");

			return spell.worldDescription;
		}
		#endregion
	}
}
