/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class CryptRoomType : RoomTheme
	{
		public CryptRoomType(Random random, bool createAdjacentRooms)
		{
			roomType = CardType.Crypt;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// The dungeon total is chosen directly from 0, 1 or 2, apart from level count, so a
			// dungeon can have no crypt at all.
			numberPerDungeon = utility.ChooseWeighted(random, 0, 1, 2);
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 2;
			neverAdjacentRoomRange = 2;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 50% chance of a tomb beside the crypt.
                if (utility.d100(random) >= 50)
                {
                    // The tomb gets false for createAdjacentRooms, so it asks for no neighbours of
                    // its own.
                    adjacentRooms.Add(new TombRoomType(random, false));
                }
            }
		}
	}
}
