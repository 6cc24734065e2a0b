/*
 * Type converter that maps a Character to the StatsManager returned by its GetStats, with the
 * input and output types set in the constructor.
 */
using System;
using Archmage.DataStructure;
using Archmage.TypeConversion;
using Archmage.Stats;

namespace Archmage.GameEvaluates
{
	public class CharacterToStatsManager : TypeConverter
	{
		public CharacterToStatsManager()
		{
			typeIn  = typeof(Character);
			typeOut = typeof(StatsManager);
		}

		public override object Convert(object input)
		{
			return ((Character)input).GetStats();
		}
	}
}
