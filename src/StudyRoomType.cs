/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class StudyRoomType : RoomTheme
	{
		public StudyRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Study;
			// One of 1 to 4 per level. The dungeon total multiplies that by the level count.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3, 4);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 1;
			adjacentRoomsOptional = true;
            // The library is built with createAdjacentRooms false, so it adds no further rooms. It
            // needs a d100 result of 50 or more.
            if (createAdjacentRooms)
            {
                // 50% chance of a library.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new LibraryRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
