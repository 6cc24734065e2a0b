/*
 * Damage kinds. Physical is 5 though listed first, so default(DamageType) is Arcane at 0.
 */
using UnityEngine;

namespace Archmage {
	public enum DamageType {
		Physical = 5,
		Arcane = 0,
		Fire = 1,
		Ice = 2,
		Earth = 3,
		Storm = 4,
		Celestial =6
	}
}
