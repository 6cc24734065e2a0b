namespace Archmage
{
	/// <summary>
	/// A kind of obstacle slot in a layout (loaded from Data/Battle/BattleMaster/Obstacle
	/// Archetypes); each terrain says which props fill it.
	/// </summary>
	[System.Serializable]
	public class BattleObstacleArchetype
	{
		public string name;
		public string guid;
	} // class
}
