/*
 * Location categories headed by Any, which is 0 and the default.
 */
namespace Archmage.Bard.Shared {
    public enum LocationPool {
        Any,
        Town,
        Building,
        Lair,
        Dungeon,
        HexLocation,
    }
}
