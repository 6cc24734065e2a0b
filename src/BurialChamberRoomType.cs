/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class BurialChamberRoomType : RoomTheme
	{
		public BurialChamberRoomType(Random random, bool createAdjacentRooms)
		{
			roomType = CardType.BurialChamber;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// Independent of the level count; a roll of 0 leaves the dungeon without one.
			numberPerDungeon = utility.ChooseWeighted(random, 0, 1, 2);
			allowedLevel = AllowedLevel.Bottom;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 1;
			neverAdjacentRoomRange = 2;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 50% chance of a crypt leading to the chamber.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new CryptRoomType(random, false));
                }
            }
		}
	}
}
