/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class ArmoryRoomType : RoomTheme
	{
		public ArmoryRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Armory;
			// The per-level count is picked between 1 and 2 by utility.ChooseWeighted.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2);
			numberPerLevelMax = numberPerLevel;
			// The dungeon total scales with depth: 2 per level over 3 levels gives 6 armories.
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 2;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 50% chance of a training area beside the armory.
                if (utility.d100(random) >= 50)
                {
                    // The training area gets false for createAdjacentRooms, so it asks for no
                    // neighbours of its own.
                    adjacentRooms.Add(new TrainingWorkAreaRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
