/*
 * Feature kinds. None sits at zero and means no feature.
 */
using UnityEngine;

namespace Archmage {
	public enum FeatureType {
		None,
		Searchable,
		Visual,
		Lock,
		Navigation
	}
}
