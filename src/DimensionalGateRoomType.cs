/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class DimensionalGateRoomType : RoomTheme
	{
		public DimensionalGateRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.DimensionalGate;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// numberPerDungeon is picked on its own from 0, 1 or 2 rather than derived from
			// numberPerLevel, so it can be 0 however many levels there are.
			numberPerDungeon = utility.ChooseWeighted(random, 0, 1, 2);
			allowedLevel = AllowedLevel.Bottom;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;

            // The summoning room constructor takes no adjacency flag, so it cannot add rooms of
            // its own.
            if (createAdjacentRooms)
            {
                // 50% chance of a summoning room related to the gate.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new SummoningRoomRoomType(random, dungeonLevels));
                }
            }
            
		}
	}
}
