/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class TrainingWorkAreaRoomType : RoomTheme
	{
		public TrainingWorkAreaRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.TrainingWorkArea;
			// One of 1, 2 or 3 per level. The dungeon total is that value times the level count.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;
            // The armory is built with createAdjacentRooms false, so it adds nothing further. It
            // needs a d100 result of 25 or more.
            if (createAdjacentRooms)
            {
                // Chance of armory.
                if (utility.d100(random) >= 25)
                {
                    adjacentRooms.Add(new ArmoryRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
