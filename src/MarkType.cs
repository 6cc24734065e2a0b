/*
 * Map mark kinds. Entrance and exit each also have a separate minimap mark.
 */
using UnityEngine;

namespace Archmage {
	public enum MarkType
	{
		Entrance,
		Exit,
		EntranceMiniMap,
		ExitMiniMap,
		Player,
		Monster,
		Key,
		Lever,
		Trap,
		Treasure,
		Water,
		Drain,
		Empty,
		BedRoom,
		Shield,
		DiningRoom,
		Mug,
		Shrine,
		GraduationHat
	}
}
