/*
 * Unity layer indices, not bitmasks. A layer mask needs 1 << (int)layer.
 */
namespace Archmage {
	public enum Layer {
		Default = 0,
		TransparentFX = 1,
		IgnoreRaycast = 2,
		Water = 4,
		UI = 5,
		UIParticles = 8,
		UIFG = 9,
		ThreeDimensionalEffects = 10,
		Backgroundlocked = 11,
		Dice = 12,
		Shadow = 13,
		DynamicMapObjects = 14
	}
}
