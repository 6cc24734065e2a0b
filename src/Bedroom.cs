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
    public class Bedroom : DungeonRoom
    {
        #region Contructors

        public Bedroom(Random random)
            : base(random)
        {
            // While ApplicationMaster.isLoading is set, the constructor returns before any field,
            // decorator, requirement or loot entry is added.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "Bedroom";
            this.type = RoomTypeDungeon.Bedroom;

            // Size range.
            this.xMin = 8;
            this.xMax = 14;
            this.yMin = 6;
            this.yMax = 8;
            this.zMin = 10;
            this.zMax = 14;

            // Unlike the other rooms shown, this one sets materialType, here to "ornate".
            this.materialType = "ornate";

            AddDefaultStainProfile(random, 1.2f, 1f, 0);

            // Add decorator profiles.
            AddMajor(random, new Decorator("sleep", 100, 1, 0, 0));
            AddMajor(random, new Decorator("fireplace", 100, 1, 0, 0));
            AddMajor(random, new Decorator("wardrobe", 100, 0, 1, 2));
            AddMajor(random, new Decorator("dresser", 100, 0, 1, 2));
            AddMajor(random, new Decorator("vanity", 100, 0, 1, 1));
            AddMajor(random, new Decorator("bookcase", 100, 0, 1, 4));
            // This is the only decorator here that passes a second string argument, "small", next
            // to its tag list.
            AddMajor(random, new Decorator("rug,big", "small",100, 0, 0, 1));

            AddFillable(random, new Decorator("end-table"));
            AddFillable(random, new Decorator("footlocker, ornate"));
            AddFillable(random, new Decorator("chair"));
            AddFillable(random, new Decorator("footstool"));
            AddFillable(random, new Decorator("potion"));
            AddFillable(random, new Decorator("couch"));
            AddFillable(random, new Decorator("washing", 100, 1, 0, 0));
            AddFillable(random, new Decorator("book"));
            AddFillable(random, new Decorator("study"));
            AddFillable(random, new Decorator("cup"));
            AddFillable(random, new Decorator("plant"));
            AddFillable(random, new Decorator("jar"));
            AddFillable(random, new Decorator("bucket"));
            AddFillable(random, new Decorator("candle"));
            AddFillable(random, new Decorator("letters"));
            AddFillable(random, new Decorator("coffee-table"));
            AddWallProp(random, new Decorator("wall ornate", 100, 1, 0, 0));
            AddWallProp(random, new Decorator("window", 100, 1, 0, 0));
            AddMinor(random, new Decorator("banner", 24, 0, 2, 4));

            // The three requirements are added after every decorator list, each with a tag and two
            // numbers.
            RequireAndReward("sleep", 1, 5);
            RequireAndReward("closet", 1, 1);
            RequireAndReward("fireplace", 1, 1);

            // Requirement Loot Rolls
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(10, 25, 5), 5);
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(25, 75, 5), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(100, 150, 5), 1);

            // Medium
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(125, 175, 5), 4);
            // Medium weapon and armor levels come from utility.RandomRange(random, 1, 5). The
            // Large tier uses 1 to 10. Both are drawn inside the lambda only when the factory
            // runs.
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 5), false)), 2);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 5))), 2);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new PaintingSmall()), 1);
            
            // Large
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(50, 200, 25), 5);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 10), false)), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 10))), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new PaintingSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new SculptureSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new TreasureMapLootFactory(), 1);
        }

        #endregion
    }
}
