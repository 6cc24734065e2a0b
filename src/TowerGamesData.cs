/*
 * Serializable min and max hour ranges for each of four tower games, one pair per game.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class TowerGamesData
    {
        public int minRuuksRideHours;
        public int maxRuuksRideHours;
        public int minKingOfBonesHours;
        public int maxKingOfBonesHours;
        public int minFarGardenHours;
        public int maxFarGardenHours;
        public int minArchmageOfIdarHours;
        public int maxArchmageOfIdarHours;
    }
}
