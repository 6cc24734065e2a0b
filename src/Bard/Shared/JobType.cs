/*
 * Enumeration of job types
 * e.g. used in quests to filter people based on their type of job
 */


namespace Archmage.Bard.Shared {
    /// <summary>
    /// Values are implicit, from Any = 0 up to HouseMage = 43, so each member's place fixes its
    /// number; inserting a name anywhere renumbers every member after it.
    /// </summary>
    public enum JobType {
        Any,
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
        /// <summary>
        /// Hero (24) and Miner (26) break the alphabetical run, and Merchant, Moneylender and
        /// HouseMage come after Weaver, so sorting the list would change stored numbers.
        /// </summary>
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
    }
}
