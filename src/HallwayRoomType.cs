/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class HallwayRoomType : RoomTheme
	{
		public HallwayRoomType(Random random, int dungeonLevels)
		{
			roomType = CardType.Hallway;
			// utility.Choose picks from 3 to 6 hallways per level. The total multiplies by levels,
			// so 4 over 3 levels gives 12.
			numberPerLevel = utility.Choose(random, 3, 4, 5, 6);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
		}
	}
}
