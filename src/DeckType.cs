/*
 * Deck kinds named by setting: cave, dungeon, underwater, wilderness, forest or ruin.
 */
namespace Archmage
{
    public enum DeckType
    {
        NaturalCave,
        Dungeon,
        Underwater,
        Wilderness,
        Forest,
        Ruin
    }
}
