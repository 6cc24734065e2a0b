using System.Collections.Generic;
using UnityEngine;

namespace Archmage
{
	/// <summary>
	/// Where enemies and obstacles stand, by archetype guid and grid coordinate.
	/// </summary>
	[System.Serializable]
	public class BattleLayoutTemplate
	{
		public string guid;

		public List<SpotDefinition> enemies;
		public List<SpotDefinition> obstacles;

		[System.Serializable]
		public class SpotDefinition
		{
			public string type;
			public Vector3Int coordinate;

			public string GetArchetypeGuid()
			{
				return type;
			}
		}
	} // class
}
