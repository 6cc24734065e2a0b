/*
 * Kinds of inhabitant a dungeon can be built around, valued 0 to 4.
 */
using UnityEngine;

namespace Archmage {
	public enum DungeonRaceType {
		Human,
		Goblin,
		Wolf,
		Spider,
		Undead
	}
}
