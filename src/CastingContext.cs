/*
 * Where a cast happens. None is listed last, so the default value is Battle at 0, not None.
 */
using UnityEngine;

namespace Archmage {
	public enum CastingContext {
		Battle,
		IndoorLocation,
		OutdoorLocation,
		Map,
		Town,
		Encounter,
		None
	}
}
