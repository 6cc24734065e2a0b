/*
 * Cast option preset of type RaiseTerrain that reuses the north arrow icon and is unlocked from
 * creation.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionRaiseTerrain : CastOption
	{
		public CastOptionRaiseTerrain () : base()
		{
			this.name = "Raise Terrain";
			this.description = "Raise Terrain";
			this.icon = "Directional_Arrow_North";
			this.type  = CastOptionType.RaiseTerrain;
			this.unlocked = true;
		}
	}
}
