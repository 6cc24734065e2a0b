/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class ShopRoomType : RoomTheme
	{
		public ShopRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Shop;
			// One of 1, 2 or 3 per level, multiplied by the level count for the dungeon total.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;
            // The extra shops are built with createAdjacentRooms false. Without that, each shop
            // would keep creating new shops during construction. The three checks are rolled
            // independently, with thresholds of 25, 50 and 75, so up to three extra shops can be
            // added.
            if (createAdjacentRooms)
            {
                // Chance of multiple shop entrances/exits.
                if (utility.d100(random) >= 25)
                {
                    adjacentRooms.Add(new ShopRoomType(random, dungeonLevels, false));
                }

                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new ShopRoomType(random, dungeonLevels, false));
                }

                if (utility.d100(random) >= 75)
                {
                    adjacentRooms.Add(new ShopRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
