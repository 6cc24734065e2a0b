/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class TavernRoomType : RoomTheme
	{
		/// <summary>
		/// Like the other room types, this passes dungeonLevels on to the kitchen it may add.
		/// </summary>
		public TavernRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.Tavern;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// Unlike the mass sleeping rooms, the dungeon total does not scale with dungeonLevels:
			// it is one or two whatever the depth, even with one allowed per level.
			numberPerDungeon = utility.ChooseWeighted(random, 1, 2);
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 50% chance of a kitchen behind the tavern.
                if (utility.d100(random) >= 50)
                {
                    adjacentRooms.Add(new KitchenRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
