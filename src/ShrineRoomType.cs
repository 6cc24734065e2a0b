/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class ShrineRoomType : RoomTheme
	{
		public ShrineRoomType(Random random, int dungeonLevels)
		{
			roomType = CardType.Shrine;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// Rounded up, unlike the temple: 1 level gives 1 shrine, 4 levels give 2.
			numberPerDungeon = (dungeonLevels + 1) / 2;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 1;
		}
	}
}
