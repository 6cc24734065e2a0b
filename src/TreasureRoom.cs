/*
 * Configures a Treasure room. Outside a load it sets the name, type and bounds, and adds a default
 * stain profile and one treasure decorator. It then builds a loot table of large coin rewards, art
 * pieces, rings, necklaces, and higher-level weapons and armor.
 */
using System;
using Defiance;

namespace Archmage
{
    public class TreasureRoom : DungeonRoom
    {
        public TreasureRoom(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "TreasureRoom";
            type = RoomTypeDungeon.Treasure;

            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;

            AddDefaultStainProfile(random, 1.0f, 1.0f, 0.0f);

            AddMajor(random, new Decorator("treasure", 100, 1, 0, 0));

            // The Small and Medium coin entries each come from a separate QuestRewardLarge call
            // made during construction, so the two tiers need not share an amount.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardLarge(random)), 1);
            // Within Medium, the coin entry has a last argument of 10 against 1 for each of the
            // four art items. If these are weights, coins come up 10 times in 14.
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardLarge(random)), 10);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new PaintingSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new SculptureSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new PaintingMedium()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new SculptureMedium()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardHuge(random)), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(2, 5), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 1);
            // Each time this lambda runs, the level comes from utility.RandomRange with bounds 25
            // and 50, using the captured room generator; Tomb uses bounds 1 and 10 for the same
            // calls.
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 25, 50), false) ), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Armor.CreateArmorRandom(random, utility.RandomRange(random, 25, 50)) ), 3);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new PaintingMedium()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new SculptureMedium()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new PaintingLarge()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new SculptureLarge()), 1);
        }
    }
}
