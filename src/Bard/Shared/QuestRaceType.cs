/*
 * Values equal the same-named RaceType members, for example Goblin 10 and Wolf 19.
 */
namespace Archmage.Bard.Shared {
    public enum QuestRaceType {
        // Humanoids
        Goblin = 10,

        // Monsters
        Skeleton = 16,
        Spider = 18,
        Wolf = 19,
    }
}
