/** Unity Namespaces. */
using UnityEngine;
using DarkTonic.MasterAudio;

/** System Namespaces. */

using Random = System.Random;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
    public class BurialChamber : DungeonRoom
    {
        #region Contructors

        public BurialChamber(Random random)
            : base(random)
        {
            // While loading, the constructor exits before setting any field, decorator,
            // requirement or loot entry.
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            // Basic room data.
            this.name = "BurialChamber";
            this.type = RoomTypeDungeon.BurialChamber;

            // Size range.
            this.xMin = 8;
            this.xMax = 10;
            this.yMin = 4;
            this.yMax = 5;
            this.zMin = 13;
            this.zMax = 14;

            // Arched ceilings, chandeliers, moulding and columns get a chance of 1.0 each, while
            // baseboards get 0.
            this.chanceOfArchedCeiling = 1.0f;

            this.chanceOfBaseboards = 0;
            this.chanceOfChandeliers = 1.0f;
            this.chanceOfMoulding = 1.0f;
            this.chanceOfColumns = 1.0f;

            // Add decorator profiles.
            AddMajor(random, new Decorator("sarcophagus,stacking", "", 100, 0, 2, 3));
            AddFillable(random, new Decorator("sarcophagus,stacking", ""));
            AddFillable(random, new Decorator("jar,burial", ""));
            AddFillable(random, new Decorator("globe", "bookshelf"));
            AddFillable(random, new Decorator("chest", "wallchest"));
            AddFillable(random, new Decorator("skull,pile", ""));
            AddFillable(random, new Decorator("weapon", "burial"));

            // One for sure.
            RequireAndReward("sarcophagus", 1, 1);
            
            // This torch-painting entry and its Require call are added together, and the same goes
            // for the later shelf and sculpture entries. A fillable entry with tags "chest" and
            // "wallchest" is added twice in this constructor.
            AddMajor(random, new Decorator("torch-painting", "person", 100, 0, 1, 3));
            AddFillable(random, new Decorator("torch"));

            Require("torch-painting", 1);
            
            AddMajor(random, new Decorator("shelf,treasure", "", 100, 0, 1, 3));
            AddFillable(random, new Decorator("chest", "wallchest"));
            
            AddMajor(random, new Decorator("sculpture,vase,burial", "", 100, 1, 0, 0));
            Require("sculpture", 1);

            AddMinor(random, new Decorator("shield,leaning", "", 100, 0, 1, 2));
            AddMinor(random, new Decorator("book", "collection,library,vertical", 100, 0, 2, 4));

            // Requirement Loot Rolls
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 8);
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardMedium()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new ThievesTools()), 6);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new SturdyThievesTools()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new PaintingSmall()), 1);

            // Medium
            lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardMedium()), 8);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new ThievesTools()), 4);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new EngravedThievesTools()), 2);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new PaintingSmall()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new SculptureSmall()), 1);

            // Large
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new EngravedThievesTools()), 15);
            // Unlike the other coin entries, QuestRewardLarge takes the random instance, and it is
            // called here during construction.
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardLarge(random)), 4);
            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 1), 4);
            lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 4);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new PaintingSmall()), 2);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new SculptureSmall()), 2);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new SculptureMedium()), 1);
        }

        #endregion
    }
}
