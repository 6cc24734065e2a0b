/*
 * Cast option preset labelled North, of type DirectionNorth, with a north arrow icon, unlocked
 * from creation.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionDirectionNorth : CastOption
	{
		public CastOptionDirectionNorth() : base()
		{
			this.name = "North";
			this.description = "Cause wind to blow to the north";
			this.icon = "Directional_Arrow_North";
			this.type  = CastOptionType.DirectionNorth;
			this.unlocked = true;
		}
	}
}
