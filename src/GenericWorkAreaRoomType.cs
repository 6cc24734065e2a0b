/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class GenericWorkAreaRoomType : RoomTheme
	{
        public GenericWorkAreaRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.GenericWorkArea;
			// One of 1, 2 or 3 per level, picked by utility.ChooseWeighted. The dungeon total
			// multiplies it by the level count, so 3 per level over 2 levels gives 6.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
		}
	}
}
