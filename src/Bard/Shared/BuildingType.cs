namespace Archmage.Bard.Shared {
    /// <summary>
    /// Entries after None are alphabetical, so inserting a new one renumbers every entry that
    /// follows it.
    /// </summary>
    public enum BuildingType {
        /// <summary>
        /// Used by generic town areas and undeveloped lots;
        /// Undeveloped lots consider themselves None until a building is chosen.
        /// Barren lots and towns without the associated building use this.
        /// Some use this as an actual building; Plaza for sure does.
        /// </summary>
        None,
        Alchemist,
        AnimalTrader,
        Armorer,
        ArtistWorkshop,
        Blacksmith,
        Brewer,
        Carpenter,
        Conclave,
        Distiller,
        Docks,
        FinancialHouse,
        GlassMakersWorkshop,
        GrainField,
        Graveyard,
        Healer,
        Herbalist,
        Inn,
        Jeweler,
        LoggingCamp,
        Marketplace,
        Mine,
        Outfitter,
        Papermaker,
        Pasture,
        Quarry,
        Shipwright,
        Slaver,
        Tailor,
        TownCenter,
        Weaponsmith,
        Weaver,
        Winery,
    }
}
