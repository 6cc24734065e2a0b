/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class TeleporterRoomType : RoomTheme
	{
		public TeleporterRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Teleporter;
			numberPerLevel = 2;
			numberPerLevelMax = numberPerLevel;
			// numberPerLevel is fixed at 2, and the dungeon total is picked from 2, 4 or 6,
			// independent of the level count.
			numberPerDungeon = utility.ChooseWeighted(random, 2, 4, 6);
            allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;
            // The study is built with createAdjacentRooms false and needs a d100 result of 50 or
            // more.
            if (createAdjacentRooms)
            {
                // 50% chance of a study room related to the teleporter.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new StudyRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
