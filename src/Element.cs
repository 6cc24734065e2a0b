/*
 * Substances from dirt to cloud. None sits at zero and is the unset value.
 */
using UnityEngine;

namespace Archmage {
	public enum Element {
		None,
		Dirt,
		Sand,
		Stone,
		Wood,
		Snow,
		Fire,
		Water,
		Ice,
		Oil,
		Acid,
		Mud,
		HardenedMud,
		Cloud
	}
}
