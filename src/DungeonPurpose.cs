/*
 * What a dungeon serves as, from a dwelling to a vault.
 */
using UnityEngine;

namespace Archmage {
	public enum DungeonPurpose {
		PlaceTolive,
		PlaceToLiveFancy,
		MilitaryOutpost,
		SecretLibrary,
		VaultForSomethingValuable,
		VaultForSomethingEvil
	}
}
