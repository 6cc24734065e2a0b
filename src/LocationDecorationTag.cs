/*
 * Location decoration tags are numbered from 1, so 0 has no name. Location types run from 2 to 19,
 * and the size tags run from Small at 20 to ExtraLarge at 23.
 */
namespace Archmage {
	public enum LocationDecorationTag {
		GeneralDecoration = 1,
		//Location Types
		Lair,
		Ruin,
		Castle,
		Cave,
		Forest,
		Mine,
		House,
		FieldFarm,
		Corral,
		Water,
		WizardTower,
		Village,
		SmallTown,
		LargeTown,
		SmallCity,
		LargeCity,
		Smithy,
		Inn,

		//Size Tags
		Small,
		Medium,
		Large,
		ExtraLarge
	}
}
