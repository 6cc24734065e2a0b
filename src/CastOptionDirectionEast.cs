/*
 * Cast option preset labelled East, of type DirectionEast, with an east arrow icon, unlocked from
 * creation.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionDirectionEast : CastOption
	{
		public CastOptionDirectionEast() : base()
		{
			this.name = "East";
			this.description = "Cause wind to blow to the east";
			this.icon = "Directional_Arrow_East";
			this.type  = CastOptionType.DirectionEast;
			this.unlocked = true;
		}
	}
}
