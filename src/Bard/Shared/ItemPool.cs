/*
 * Item categories with Any at 0, so an unset ItemPool reads as Any.
 */
namespace Archmage.Bard.Shared {
    public enum ItemPool {
        Any,
        Weapon,
        Armor,
        Gear,
        Food,
        Drink,
    }
}
