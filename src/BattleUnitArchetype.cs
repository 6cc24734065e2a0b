namespace Archmage
{
	/// <summary>
	/// A kind of enemy slot in a layout (loaded from Data/Battle/BattleMaster/Unit Archetypes); each
	/// family says which units fill it.
	/// </summary>
	[System.Serializable]
	public class BattleUnitArchetype
	{
		public string name;
		public string guid;
	} // class
}
