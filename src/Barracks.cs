/** Unity Namespaces. */
using UnityEngine;
using DarkTonic.MasterAudio;

/** System Namespaces. */

using Random = System.Random;
using Defiance;
using Defiance.SaveSystem;
using DG.Tweening;

namespace Archmage
{
    public class Barracks : DungeonRoom
    {
        #region Contructors

        public Barracks(Random random)
            : base(random)
        {
            // While loading, the constructor returns before any field, decorator or loot entry is
            // set, so this room's setup only runs for a newly generated room.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "Barracks";
            this.type = RoomTypeDungeon.Barracks;

            // Size range.
            this.xMin = 6;
            this.xMax = 10;
            this.yMin = 4;
            this.yMax = 6;
            this.zMin = 10;
            this.zMax = 14;

            // From here on, every call is handed the same random instance the base constructor
            // received.
            AddDefaultStainProfile(random, 1.2f, 1f, 0);

            // Add decorator profiles.
            AddMajor(random, new Decorator("bed", 100, 0, 4, 8));
            AddMajor(random, new Decorator("storage", 100, 0, 4, 8));

            // Requirement Loot Rolls
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new Bandage()), 1);
            lootTable.Add(TieredLootTable.Tier.Small, new TrailRationsLootFactory(10), 1);

            // This lambda captures random and calls utility.RandomRange only when the factory
            // makes loot, so the level from 1 to 10 is drawn at loot time, not when the room is
            // built, and that draw advances the same generator the room was built from. The armor
            // entry below works the same way, and both share weight 3.
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 10), false)), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 10))), 3);
        }

        #endregion
    }
}
