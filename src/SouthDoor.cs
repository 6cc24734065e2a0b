/*
 * A south-wall door whose prefab is chosen from the dungeon race's items tagged door; the default
 * constructor keeps the plain wooden door. Place does no work and always reports success.
 */
using System;
using Defiance;
using DarkTonic.MasterAudio;

namespace Archmage
{
	public class SouthDoor : Door
	{
		public SouthDoor() : base("Library/Doors/Door_SimpleWood1", 0, 'D')
		{
		}

		public SouthDoor(DungeonRace race) : base("Library/Doors/Door_SimpleWood1", 0, 'D')
		{
			System.Random random = utility.NewRandom("southDoor");
			var tempPlaceholder = race.ChooseSomethingTagged(random, "door");

			// The chosen prefab is set on the shared door data and on this feature before region
			// data is read from it.
			this.doorSharedData.prefab = tempPlaceholder.prefab;
			this.prefab = tempPlaceholder.prefab;
			this.facing = WallFacing.South;
			ExtractRegionDataFromComponent(random, prefab);
		}

		public override bool Place(System.Random random, DungeonRoomModel room)
		{
			return true;
		}
	}
}
