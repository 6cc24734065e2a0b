/*
 * How an effect's length is counted: by time, turns or uses, or None at zero.
 */
using UnityEngine;

namespace Archmage {
	public enum DurationType {
		None,
		Time,
		Turns,
		Uses
	}
}
