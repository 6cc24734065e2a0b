using System.Collections.Generic;
using Defiance.SaveSystem;
namespace Archmage {
	/// <summary>
	/// A kind of fish: where it lives, the skill to catch it, its weights and its price per pound.
	/// Each species saves as a row of its own type and is rebuilt from its constructor.
	/// </summary>
	public abstract class FishSpecies : ISaveable {
		public string name;
		public int minSkill;
		public bool freshWater;
		public bool saltWater;
		public bool swampWater;
		public List<int> possibleWeights;
		public int valuePerPound;
		public string icon;
		public string cardimage;

		public abstract ulong CreateDataRow();
	}
}
