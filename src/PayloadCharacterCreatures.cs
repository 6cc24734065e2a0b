/*
 * Pairs an updated creature with a total creature count so both travel as one value; the
 * constructor sets both fields.
 */
using Archmage.Creatures;

namespace Archmage
{
    public struct PayloadCharacterCreatures
    {
        public Creature creatureUpdated;
        public int totalCreatureCount;
        public PayloadCharacterCreatures(Creature creatureUpdated, int totalCreatureCount)
        {
            this.creatureUpdated = creatureUpdated;
            this.totalCreatureCount = totalCreatureCount;
        }
    }
}
