/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class ClassroomRoomType : RoomTheme
	{
		public ClassroomRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Classroom;
			// numberPerLevel is one of 1, 2 or 3, picked by utility.ChooseWeighted.
			// numberPerLevelMax copies it, and the dungeon total is that value times the level
			// count. For example, 2 per level times 3 levels gives 6.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;
            // Each adjacent room is built with createAdjacentRooms false, so adjacency goes only
            // one step deep. The three d100 checks are rolled independently, so up to two
            // libraries and one study can be added.
            if (createAdjacentRooms)
            {
                // Chance of library adjacent.
                if (utility.d100(random) >= 25)
                {
                    adjacentRooms.Add(new LibraryRoomType(random, dungeonLevels, false));
                }

                // Chance of study adjacent.
                if (utility.d100(random) >= 25)
                {
                    adjacentRooms.Add(new StudyRoomType(random, dungeonLevels, false));
                }

                // Chance of library adjacent.
                if (utility.d100(random) >= 75)
                {
                    adjacentRooms.Add(new LibraryRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
