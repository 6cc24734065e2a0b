/*
 * Builds the fixed set of room themes a dungeon can draw from, plus the list of dead-end room
 * types. GenerateRoomThemesList replaces both lists on each call, so they are null until it has
 * run once. The same twelve themes are added in the same order on every call.
 */
using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class DungeonPurposeManager
    {
        public List<RoomTheme> roomThemes;
        public List<CardType> defaultDeadEndRoom;

        public void GenerateRoomThemesList(System.Random random, DungeonPurpose dungeonPurpose, int numberOfDungeonLevels)
        {
            roomThemes = new List<RoomTheme>();
            defaultDeadEndRoom = new List<CardType>();

            // Most themes take the level count. Burial chamber, crypt and tomb are built without
            // it; kitchen and tavern are the only ones with createAdjacentRooms false.
            roomThemes.Add(new BedroomFancyRoomType(random, numberOfDungeonLevels, createAdjacentRooms: true));
            roomThemes.Add(new KitchenRoomType(random, numberOfDungeonLevels, createAdjacentRooms: false));
            roomThemes.Add(new BurialChamberRoomType(random, createAdjacentRooms: true));
            roomThemes.Add(new CryptRoomType(random, createAdjacentRooms: true));
            roomThemes.Add(new TombRoomType(random, createAdjacentRooms: true));
            roomThemes.Add(new MassSleepingRoomType(random, numberOfDungeonLevels, createAdjacentRooms: true));
            // Shrine and temple themes are built without an adjacent-rooms argument.
            roomThemes.Add(new ShrineRoomType(random, numberOfDungeonLevels));
            roomThemes.Add(new TempleRoomType(random, numberOfDungeonLevels));
            roomThemes.Add(new TavernRoomType(random, numberOfDungeonLevels, createAdjacentRooms: false));
            roomThemes.Add(new GenericWorkAreaRoomType(random, numberOfDungeonLevels, createAdjacentRooms: true));
            roomThemes.Add(new LibraryRoomType(random, numberOfDungeonLevels, createAdjacentRooms: true));
            roomThemes.Add(new StudyRoomType(random, numberOfDungeonLevels, createAdjacentRooms: true));

            // GeneralStorage is the only default dead-end room type.
            defaultDeadEndRoom.Add(CardType.GeneralStorage);
        }
    }
}
