/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class TempleRoomType : RoomTheme
	{
        public TempleRoomType(Random random, int dungeonLevels)
		{
			roomType = CardType.Temple;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// Integer division drops the remainder, so 3 levels give 1 temple and a single-level
			// dungeon gives 0.
			numberPerDungeon = dungeonLevels / 2;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 1;
		}
	}
}
