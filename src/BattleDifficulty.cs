using System.Collections.Generic;

namespace Archmage
{
	/// <summary>
	/// A difficulty level, loaded from Data/Battle/BattleMaster/Difficulties. The same instance is
	/// handed out for each guid, so it serves as a dictionary key.
	/// </summary>
	[System.Serializable]
	public class BattleDifficulty
	{
		public string name;
		public string guid;

		/// <summary>
		/// Closing sentences for a patrol description; one is picked at random.
		/// </summary>
		public List<string> qualitativeDescriptions;
	} // class
}
