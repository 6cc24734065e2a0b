/*
 * Cast option preset labelled West, of type DirectionWest, with a west arrow icon, unlocked from
 * creation.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionDirectionWest : CastOption
	{
		public CastOptionDirectionWest () : base()
		{
			this.name = "West";
			this.description = "Cause wind to blow to the west";
			this.icon = "Directional_Arrow_West";
			this.type  = CastOptionType.DirectionWest;
			this.unlocked = true;
		}
	}
}
