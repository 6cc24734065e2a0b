/*
 * Adds up currentPopulation across world.towns in one pass; an empty town list gives 0.
 */
using Defiance;

namespace Archmage
{
    public static class WorldExtensions
    {
        public static int GetWorldPopulation(this World world)
        {
            int pop = 0;

            for(int i = 0; i < world.towns.Count; i++)
            {
                var town = world.towns[i];
                pop += town.currentPopulation;
            }
            
            return pop;
        }
    }
}
