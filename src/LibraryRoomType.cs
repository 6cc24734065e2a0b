/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class LibraryRoomType : RoomTheme
	{
        public LibraryRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Libary;
			// One of 1 to 4 per level, with the dungeon total being that value times the level
			// count.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3, 4);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 2;
			adjacentRoomsOptional = true;
            // The second d100 is rolled only when the first one falls below 80, so at most one
            // adjacent room is added, either a library or a study. Both are built with
            // createAdjacentRooms false, which stops the chain at one step.
            if (createAdjacentRooms)
            {
                // 20% chance of another library.
                if (utility.d100(random) >= 80)
                {
                    adjacentRooms.Add(new LibraryRoomType(random, dungeonLevels, false));
                }
                // 50% chance of a study room.
                else if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new StudyRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
