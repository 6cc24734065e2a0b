using Defiance;
using System.Collections.Generic;

namespace Archmage
{
    public class DungeonPurposeManager
    {
        public List<RoomTheme> roomThemes;
        public List<CardType> defaultDeadEndRoom;

        /// <summary>
        /// Both lists are rebuilt from scratch on every call, discarding earlier themes.
        /// </summary>
        public void GenerateRoomThemesList(System.Random random, DungeonPurpose dungeonPurpose, int numberOfDungeonLevels)
        {
            roomThemes = new List<RoomTheme>();
            defaultDeadEndRoom = new List<CardType>();

            // Themes are added in this fixed order, so consumers that walk the list see the same
            // sequence each time.
            roomThemes.Add(new BedroomFancyRoomType(random, numberOfDungeonLevels, permanent: true));
            roomThemes.Add(new KitchenRoomType(random, numberOfDungeonLevels, permanent: false));
            // Burial, crypt and tomb themes are built without the level count.
            roomThemes.Add(new BurialChamberRoomType(random, permanent: true));
            roomThemes.Add(new CryptRoomType(random, permanent: true));
            roomThemes.Add(new TombRoomType(random, permanent: true));
            roomThemes.Add(new MassSleepingRoomType(random, numberOfDungeonLevels, permanent: true));
            // Shrine and temple themes are built without a permanent argument.
            roomThemes.Add(new ShrineRoomType(random, numberOfDungeonLevels));
            roomThemes.Add(new TempleRoomType(random, numberOfDungeonLevels));
            roomThemes.Add(new TavernRoomType(random, numberOfDungeonLevels, permanent: false));
            roomThemes.Add(new GenericWorkAreaRoomType(random, numberOfDungeonLevels, permanent: true));
            roomThemes.Add(new LibraryRoomType(random, numberOfDungeonLevels, permanent: true));
            roomThemes.Add(new StudyRoomType(random, numberOfDungeonLevels, permanent: true));

            // General storage is the only dead-end room type.
            defaultDeadEndRoom.Add(CardType.GeneralStorage);
        }
    }
}
