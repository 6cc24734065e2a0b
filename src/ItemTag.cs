/*
 * Item tags are valued by position from None at 0 to LandClaim at 35. Inserting a tag shifts every
 * later number.
 */
namespace Archmage {
    public enum ItemTag {
        None,
        Ale,
        Armor,
        Art,
        Boat,
        Book,
        Clothing,
        DungeonKey,
        Dye,
        Equipment,
        Fish,
        Flower,
        Food,
        Furniture,
        Gear,
        Gem,
        Grain,
        Glass,
        Herb,
        Jewelry,
        Livestock,
        Marble,
        Meat,
        Metal,
        Paper,
        Potion,
        Powder,
        Spirit,
        StainedGlass,
        Stone,
        Textile,
        Tool,
        Weapon,
        Wine,
        Wood,
        LandClaim
    }
}
