/*
 * Cast options a spell can carry: an element, a weapon kind, a compass direction, stealth on or
 * off, or raising or lowering terrain.
 */
using UnityEngine;

namespace Archmage {
	public enum CastOptionType {
		Arcane,
		Earth,
		Fire,
		Ice,
		Storm,
		Sword1H,
		Sword2H,
		Dagger,
		Axe,
		Polearm,
		Mace,
		Bow,
		Crossbow,
		DirectionEast,
		DirectionSouth,
		DirectionWest,
		DirectionNorth,
		Stealth,
		NoStealth,
		RaiseTerrain,
		LowerTerrain
	}
}
