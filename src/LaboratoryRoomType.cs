/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class LaboratoryRoomType : RoomTheme
	{
		public LaboratoryRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Laboratory;
			// One of 1 to 4 per level. The dungeon total is that value times the level count.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3, 4);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			// Laboratories are kept off the critical path and have 1 or 2 doors.
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 2;
			adjacentRoomsOptional = true;
            // The study is built with createAdjacentRooms false, so it adds no rooms of its own.
            // It needs a d100 result of 50 or more.
            if (createAdjacentRooms)
            {
                // 50% chance of a study room.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new StudyRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
