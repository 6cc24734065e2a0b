/*
 * Loading kinds: random images, black, dungeon, town, or loading or saving a game.
 */
using UnityEngine;

namespace Archmage {
	public enum LoadingType {
		RandomImages,
		Black,
		Dungeon,
		Town,
		LoadGame,
		SaveGame
	}
}
