/*
 * Named holidays, eight in all, valued 0 to 7.
 */
using UnityEngine;

namespace Archmage {
	public enum Holiday{
		NewspringDay,
		MidsummerHunt, 
		FreedomFete,
		HarvestFete,
		LongNight,
		LastNight,
		WormDay,
		WaterFestival
	}
}
