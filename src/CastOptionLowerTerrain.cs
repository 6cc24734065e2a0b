/*
 * Cast option preset of type LowerTerrain that reuses the south arrow icon and is unlocked from
 * creation.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionLowerTerrain : CastOption
	{
		public CastOptionLowerTerrain () : base()
		{
			this.name = "Lower Terrain";
			this.description = "Lower Terrain";
			this.icon = "Directional_Arrow_South";
			this.type  = CastOptionType.LowerTerrain;
			this.unlocked = true;
		}
	}
}
