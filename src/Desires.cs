/*
 * Desire names are held as string fields and gathered into one list by the static constructor,
 * which runs before the class is first used.
 */
using System.Collections.Generic;

namespace Archmage {
	public static class Desires {
		/// <summary>
		/// Filled only by the static constructor, with 13 entries.
		/// </summary>
		public static List<string> allDesires;


		//base desires

		public static readonly string Sex = "Sex";
		public static readonly string Food = "Food";
		public static readonly string Marriage = "Marriage";
		public static readonly string Entertainment = "Entertainment";
		public static readonly string Activity = "Activity";
		public static readonly string Travel = "Travel";
		public static readonly string Baby = "Baby";
		public static readonly string Social = "Social";
	    public static readonly string TalkTime = "TalkTime";
	    public static readonly string Shelter = "Shelter";
		public static readonly string Sleep = "Sleep";
		/// <summary>
		/// Unlike most names here, this value holds spaces, so it does not match its field name.
		/// </summary>
		public static readonly string LearnNewSkill = "Learn New Skill";
		public static readonly string ImproveSkill = "Improve Skill";

	    /// <summary>
	    /// Field initializers run before this body, so every string is set before it is added.
	    /// </summary>
	    static Desires() {
	        allDesires = new List<string>();
	        allDesires.Add (Sex);
	        allDesires.Add (Food);
	        allDesires.Add (Marriage);
	        allDesires.Add (Entertainment);
	        allDesires.Add (Activity);
	        allDesires.Add (Travel);
	        allDesires.Add (Baby);
	        allDesires.Add (Social);
	        allDesires.Add (Shelter);
	        allDesires.Add (Sleep);
	        allDesires.Add (LearnNewSkill);
	        allDesires.Add (ImproveSkill);
	        // TalkTime is added last, at index 12, not in the order it is declared.
	        allDesires.Add (TalkTime);
	    }
	}
}
