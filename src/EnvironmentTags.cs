/*
 * Tags that mark an environment as scenic, abundant or scarce.
 */
using UnityEngine;

namespace Archmage {
	public enum EnvironmentTags {
		Scenic,
		Abundant,
		Scarce
	}
}
