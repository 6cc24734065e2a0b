/*
 * Jobs are valued by position from Actor at 0 to HouseMage at 42. None is fixed at 999, outside
 * that run, so its value does not move when jobs are added.
 */
namespace Archmage {
	public enum JobType {
		Actor,
		Alchemist,
		Armorer,
		Artist,
		Banker,

		Beggar,
		Blacksmith,
		Brewer,
		Carpenter,
		ConclaveChapterHead,

		Craftsman,
		Distiller,
		Fieldworker,
		Fisherman,
		GlassMaker,

		Harbormaster,
		Healer,
		Herbalist,
		Herder,
		Innkeeper,

		Jeweler,
		Logger,
		Mayor,
		Hero,
		Outfitter,

		Miner,
		Papermaker,
		Sexton,
		ShipCaptain,
		Shipwright,

		Slaver,

		Soldier,
		SoldierCaptain,
		Stonecutter,
		Tailor,
		TheatreDirector,

		Trader,
		Vinter,
		Weaponsmith,
		Weaver,
		Merchant,

		Moneylender,
		HouseMage,
		None = 999,
	}
}
