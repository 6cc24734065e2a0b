/*
 * Each value pairs a door's axis with whether that door is locked.
 */
using UnityEngine;

namespace Archmage {
	public enum DoorType {
		NorthSouthDoorLocked,
		EastWestDoorLocked,
		NorthSouthDoorUnlocked,
		EastWestDoorUnlocked
	}
}
