/*
 * Hex map layers with explicit numbers. The values 4 to 8 and 18 are unused, so casting those
 * integers gives unnamed values.
 */
using UnityEngine;

namespace Archmage {
	public enum HexMapLayer {
		Water = 0,
		Shoreline = 1,
		Terrain = 2,
		Transition = 3,
		TerrainFeatures = 9,
		TerrainDecorations = 10,
		TerrainFeaturesAbove = 11,
		Road = 12,
		Coastline = 13,
		River = 14,
		Decoration = 15,
		AboveDecorations = 16,
		DynamicMapIcons = 17,
		Clouds = 19
	}
}
