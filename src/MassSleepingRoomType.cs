/** namespaces. */
using Random = System.Random;
using Defiance;

namespace Archmage
{
	public class MassSleepingRoomType : RoomTheme
	{
		public MassSleepingRoomType(Random random, int dungeonLevels, bool createAdjacentRooms)
		{
			roomType = CardType.MassSleeping;
			// Picks one, two or three rooms per level and scales the dungeon total by depth; for
			// example, 2 per level over 3 levels gives 6, with the per-level maximum equal to the
			// pick.
			numberPerLevel = utility.ChooseWeighted(random, 1, 2, 3);
			numberPerLevelMax = numberPerLevel;
			numberPerDungeon = numberPerLevel * dungeonLevels;
			allowedLevel = AllowedLevel.Any;
			allowedOnCriticalPath = true;
			numberOfDoorsMin = 2;
			numberOfDoorsMax = 4;
			adjacentRoomsOptional = true;
            // The two rolls are independent, so a room may get a kitchen, an armory, both or
            // neither.
            if (createAdjacentRooms)
            {
                // Chance of a kitchen to feed the sleepers.
                if (utility.d100(random) >= 50)
                {
                    // In the room types shown here, false skips the adjacent-room rolls, so the
                    // chain stops after one step.
                    adjacentRooms.Add(new KitchenRoomType(random, dungeonLevels, false));
                }

                // Chance of an armory for their gear.
                if (utility.d100(random) >= 75)
                {
                    adjacentRooms.Add(new ArmoryRoomType(random, dungeonLevels, false));
                }
            }
		}
	}
}
