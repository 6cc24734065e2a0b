/*
 * Offers Village, Town and City at positions 0 to 2 and starts on Village. Unlike the other two
 * difficulty settings, it sets changeEnabled to false.
 */
using UnityEngine;

namespace Archmage
{
    public class StartingLocationDifficulty : Setting
    {
        public StartingLocationDifficulty() : base("Starting Location")
        {
            options.Add(new StartingLocationVillage());
            options.Add(new StartingLocationTown());
            options.Add(new StartingLocationCity());
            changeEnabled = false;
            SetInitialDefaultOption(0);
        }
    }
}
