/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class KitchenRoomType : RoomTheme
	{
		public KitchenRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Kitchen;
			numberPerLevel = utility.ChooseWeighted(random, 1, 2);
			numberPerLevelMax = numberPerLevel;
			// Multiplication runs before integer division, so 1 per level over 3 levels gives 1.
			numberPerDungeon = numberPerLevel * dungeonLevels / 2;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 3;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 50% chance of a tavern served by the kitchen.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new TavernRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
