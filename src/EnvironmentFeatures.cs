/*
 * Terrain features. None is zero and is distinct from Default at one.
 */
using UnityEngine;

namespace Archmage {
	public enum EnvironmentFeatures {
		None,
		Default,
		Chasm,
		Hill,
		Mountain,
		VolcanoDormant,
		VolcanoActive,
		Lake,
		Ocean,
		IceBerg,
		Forest,
		Cactus,
		Foliage,
		AshCovered,
		OceanBeach
	}
}
