/*
 * Configures a corridor room of type Hallway in its constructor. It sets bounds and ceiling
 * chances, then registers major and minor decorators, fillables, wall props and a late banner
 * entry. Last, it adds a small loot table drawn from torches, bandages, crowbars and lockpicks.
 * Nothing runs while ApplicationMaster.isLoading is set.
 */
namespace Archmage
{
    public class HallwayNarrow : DungeonRoom
    {
        public HallwayNarrow(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Hallway Narrow";
            type = RoomTypeDungeon.Hallway;
            xMin = 6;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 10;
            zMax = 14;
            // Columns are fixed on (1), while chandeliers (.8) and arched ceilings (.6) are
            // fractional values rather than fixed on or off.
            chanceOfColumns = 1f;
            chanceOfChandeliers = .8f;
            chanceOfArchedCeiling = .6f;

            AddDefaultStainProfile(random, 1f, 1f, 0);
            AddMajor(random, new Decorator("armor-display", 100, 0, 4, 8));
            // This entry uses the two-string overload with an empty second string and 90 as its
            // first number, instead of the 100 most entries use.
            AddMajor(random, new Decorator("ulong red rug,center", "", 90, 0, 1, 1));
            AddMinor(random, new Decorator("sculpture", 79, 0, 1, 4));
            AddMinor(random, new Decorator("candlestick", "small", 100, 0, 3, 9));
            AddMinor(random, new Decorator("family-crest", 70, 0, 1, 2));
            AddMinor(random, new Decorator("end-table,ornate", "", 80, 0, 1, 1));
            // The last four minor entries pass 0 for all three trailing integers, unlike the
            // earlier minors, whose ranges run from 1, 2 up to 3, 9.
            AddMinor(random, new Decorator("wallchest", 100, 0, 0, 0));
            AddMinor(random, new Decorator("bookcase", "high,stacking,collection,cupboard", 100, 0, 0, 0));
            AddMinor(random, new Decorator("crate", "food,wine", 100, 0, 0, 0));
            AddMinor(random, new Decorator("sack", 100, 0, 0, 0));

            AddFillable(random, new Decorator("bookshelf"));
            AddFillable(random, new Decorator("book"));
            AddFillable(random, new Decorator("study"));
            AddFillable(random, new Decorator("plant"));
            AddFillable(random, new Decorator("jar"));
            AddFillable(random, new Decorator("candle"));
            AddFillable(random, new Decorator("letters"));
            AddFillable(random, new Decorator("candlestick,small", ""));

            AddWallProp(random, new Decorator("window"));
            AddWallProp(random, new Decorator("wall ornate"));

            // The banner is registered as a major after the fillables and wall props, so its Add
            // call gets the generator after all of those calls.
            AddMajor(random, new Decorator("banner", 75, 0, 4, 8));

            // Bandage and Crowbar each appear in two tiers. Torch is the only entry whose trailing
            // argument is 3; every other entry passes 1.
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new Torch()), 3);
            lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() => new Bandage()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new Bandage()), 1);
            lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() => new Crowbar()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new Lockpick()), 1);
            lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() => new Crowbar()), 1);

        }
    }
}
