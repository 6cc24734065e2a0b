/*
 * A town-stat condition: a variable, a stat, a comparison and a value, with fixed lists of allowed
 * comparisons and stats.
 */
using System.Collections.Generic;

namespace Archmage.Bard.Shared
{
	public class TownStatConditionData
	{
		public string variableName;
		public string townStat;
		public string comparison;
		public int value;
		
		private static List<string> _comparisons = new List<string>()
			{">=", ">", "<=", "<", "==", "!="};
		
		private static List<string> _townStats = new List<string>()
			{"None", "Total Regard", "Positive Regard", "Negative Regard"};
		
		/// <summary>
		/// Both properties return a fresh copy on each call, so a caller can change the result
		/// without touching the shared private lists.
		/// </summary>
		public static List<string> Comparisons => new List<string>(_comparisons);
		public static List<string> TownStats => new List<string>(_townStats);

		public override string ToString()
		{
			return $"{variableName}: {townStat} {comparison} {value}";
		}
	}
}
