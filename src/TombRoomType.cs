/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class TombRoomType : RoomTheme
	{
		/// <summary>
		/// Takes no dungeonLevels, because neither the tomb's count nor the burial chamber depends
		/// on depth.
		/// </summary>
		public TombRoomType(Random random, bool createAdjacentRooms)
		{
			roomType = CardType.Tomb;
			numberPerLevel = 1;
			numberPerLevelMax = numberPerLevel;
			// The weighted pick can be zero, so a dungeon may have no tomb at all.
			numberPerDungeon = utility.ChooseWeighted(random, 0, 1);
			// Bottom level only, off the critical path and with a single door, so the tomb is
			// always a dead end.
			allowedLevel = AllowedLevel.Bottom;
			allowedOnCriticalPath = false;
			numberOfDoorsMin = 1;
			numberOfDoorsMax = 1;
			neverAdjacentRoomRange = 2;
			adjacentRoomsOptional = true;
            if (createAdjacentRooms)
            {
                // 25% chance of a burial chamber beside the tomb.
                if (utility.d100(random) >= 75)
                {
                    adjacentRooms.Add(new BurialChamberRoomType(random, false));
                }
            }
		}
	}
}
