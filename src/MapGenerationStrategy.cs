/*
 * World map layouts: continents, a lonely mountain, or islands.
 */
namespace Archmage {
	public enum MapGenerationStrategy {
		Continents,
		LonelyMountain,
		Islands
	}
}
