/*
 * Flowing substance kinds: none, lava or water.
 */
using UnityEngine;

namespace Archmage {
	public enum FlowType {
		None,
		Lava,
		Water
	}
}
