/*
 * Cast option preset labelled South, of type DirectionSouth, with a south arrow icon, unlocked
 * from creation.
 */
using UnityEngine;

namespace Archmage
{
	public class CastOptionDirectionSouth : CastOption
	{
		public CastOptionDirectionSouth() : base()
		{
			this.name = "South";
			this.description = "Cause wind to blow to the south";
			this.icon = "Directional_Arrow_South";
			this.type  = CastOptionType.DirectionSouth;
			this.unlocked = true;
		}
	}
}
