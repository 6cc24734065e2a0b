/*
 * States a door can be in. Open is zero, so it is the default.
 */
using UnityEngine;

namespace Archmage {
	public enum DoorStates {
		Open,
		Locked,
		Sealed,
		Stuck,
		Closed
	}
}
