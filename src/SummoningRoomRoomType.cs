/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class SummoningRoomRoomType : RoomTheme
	{
		public SummoningRoomRoomType(Random random, int dungeonLevels)
		{
			roomType = CardType.SummoningRoom;
			numberPerLevel = utility.ChooseWeighted(random, 1, 2);
			numberPerLevelMax = numberPerLevel;
			// Multiplication runs before integer division, so the remainder is dropped. For
			// example, 1 per level over 3 levels gives 3 / 2 = 1, and 1 over 1 level gives 0.
			numberPerDungeon = numberPerLevel * dungeonLevels / 2;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 1;
		}
	}
}
