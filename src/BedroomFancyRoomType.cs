/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class BedroomFancyRoomType : RoomTheme
	{
		public BedroomFancyRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.BedroomFancy;
			// The per-level count is picked between 1 and 2 by utility.ChooseWeighted.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2);
			numberPerLevelMax = numberPerLevel;
			// The dungeon total scales with depth: 1 per level over 4 levels gives 4 bedrooms.
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 2;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 50% chance of a private study beside the bedroom.
                if (utility.d100(random) >= 50)
                {
                    // The study gets false for createAdjacentRooms, so it asks for no neighbours
                    // of its own.
                    adjacentRooms.Add(new StudyRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
