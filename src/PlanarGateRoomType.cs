/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class PlanarGateRoomType : RoomTheme
	{
		public PlanarGateRoomType(Random random, int dungeonLevels)
		{
			roomType = CardType.PlanarGate;
			// numberPerLevel is 1 or 2, but numberPerDungeon is picked separately from 0, 1 or 2,
			// so it ignores both numberPerLevel and dungeonLevels.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = utility.ChooseWeighted(random, 0, 1, 2);
			allowedLevel = AllowedLevel.Bottom;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			// Planar gates have exactly one door and are kept off the critical path.
			numberOfDoorsMax = 1;
		}
	}
}
