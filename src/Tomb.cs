/*
 * Configures a Tomb room. Arched ceiling, chandeliers, moulding and columns are set to 1 and
 * baseboards to 0. It adds a central tomb decorator, burial props and a large loot table, and
 * skips all setup while loading. Two of its loot lambdas capture the constructor's generator and
 * use it when they are invoked, not when the room is built.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Tomb : DungeonRoom
    {
        public Tomb(System.Random random)
            : base(random)
        {
            if (ApplicationMaster.isLoading)
            {
                return;
            }

            name = "Tomb";
            type = RoomTypeDungeon.Tomb;

            xMin = 10;
            xMax = 12;
            yMin = 4;
            yMax = 5;
            zMin = 12;
            zMax = 13;

            chanceOfArchedCeiling = 1;
            chanceOfBaseboards = 0;
            chanceOfChandeliers = 1;
            chanceOfMoulding = 1;
            chanceOfColumns = 1;

            AddMajor(random, new Decorator("tomb", "", 100, 1, 0, 0));

            AddFillable(random, new Decorator("sculpture,vase,burial", ""));
            AddFillable(random, new Decorator("skull,pile", ""));
            AddFillable(random, new Decorator("chest"));
            AddFillable(random, new Decorator("armor-display"));
            AddFillable(random, new Decorator("book", "collection,library,vertical"));

            // RequireAndReward uses the same "tomb" tag as the major decorator above it. If the
            // two are matched by tag, this requirement depends on that decorator staying
            // registered.
            RequireAndReward("tomb", 1, 1);

            AddMajor(random, new Decorator("torch-painting,person", "", 100, 0, 1, 3));
            AddFillable(random, new Decorator("torch"));
            AddMajor(random, new Decorator("table,small,side", "", 100, 0, 1, 4));
            AddFillable(random, new Decorator("jar"));
            AddFillable(random, new Decorator("book", "collection,library,vertical"));
            AddFillable(random, new Decorator("globe"));

            AddFillable(random, new Decorator("chest", "wallchest"));
            AddMajor(random, new Decorator("wallchest", "", 100, 0, 2, 5));
            // This major call passes only the tag strings, while the fillable on the next line
            // uses the same tag with the explicit values 100, 0, 5, 15.
            AddMajor(random, new Decorator("weapon,burial,stacking", ""));
            AddFillable(random, new Decorator("weapon,burial,stacking", "", 100, 0, 5, 15));
            AddMajor(random, new Decorator("jar,burial", "fallen", 100, 0, 3, 5));
            AddMajor(random, new Decorator("jar,burial,fallen", "", 100, 0, 2, 6));
            AddMajor(random, new Decorator("shield,leaning", "", 100, 0, 1, 3));
            AddMajor(random, new Decorator("book", "collection,library,vertical", 100, 0, 6, 12));
            AddMinor(random, new Decorator("shelf,treasure", "", 100, 0, 2, 4));

            AddFillable(random, new Decorator("chest", "wallchest"));

            // If the last argument is a weight, Small totals 15, so QuestRewardMedium coins are
            // picked 8 times in 15. The two EngravedThievesTools entries together give that item 2
            // chances in 15.
            lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardMedium()), 8); 
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new ThievesTools()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new SturdyThievesTools()), 2);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new EngravedThievesTools()), 1);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new EngravedThievesTools()), 1);

            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 2), 1);
            // QuestRewardLarge and QuestRewardHuge receive the generator and are evaluated once
            // here, during construction, so each factory is given one amount per room.
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardLarge(random)), 6); 
            lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardHuge(random)), 1); 
            lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 3), 6);
            lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 4);
            // The lambda captures random, so the level passed to CreateWeaponRandom is drawn from
            // the room's generator each time the entry is invoked, after construction has
            // finished.
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Weapon.CreateWeaponRandom(random, utility.RandomRange(random, 1, 10), false) ), 4);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => Armor.CreateArmorRandom(random, utility.RandomRange(random, 1, 10)) ), 4);
        }
    }
}
