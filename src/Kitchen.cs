/*
 * Configures a kitchen room. The horizontal beam count is drawn at random, and a default stain
 * profile is layered with direction-specific wall stains and floor stains. Cooking-themed majors,
 * fillables and minors follow. A RequireAndReward call is tied to the fireplace tag, and the loot
 * table is mostly food and drink, rising to named drinks and a cookbook in the Large tier. All
 * work is skipped while ApplicationMaster.isLoading is set.
 */
using System;
using System.Linq;
using Defiance;

namespace Archmage
{
    public class Kitchen : DungeonRoom
    {
        public Kitchen(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Kitchen";
            type = RoomTypeDungeon.Kitchen;
            xMin = 8;
            xMax = 10;
            yMin = 4;
            yMax = 6;
            zMin = 12;
            zMax = 15;
            // The beam count comes from the shared generator and is drawn before any decorator
            // call receives it, so moving this line changes the order in which the generator is
            // used.
            horizontalBeams = utility.RandomRange(random, 2, 5);

            // The default profile is applied first, and the per-wall stains below are added on top
            // of it.
            AddDefaultStainProfile(random, 1.2f, 1.2f, 0);
            //darker for shadows from fireplace, pot
            AddWallStain(random, new Decorator("wall,dirt", "", 100, 0, 7, 10), WallFacing.North);
            // West and East pass the same numbers (9, 12) for dirt and charcoal, higher than
            // North's 7, 10. No wall stain here names the South facing.
            AddWallStain(random, new Decorator("wall,dirt", "", 100, 0, 9, 12), WallFacing.West);
            AddWallStain(random, new Decorator("wall,dirt", "", 100, 0, 9, 12), WallFacing.East);
            AddWallStain(random, new Decorator("wall,charcoal", "", 100, 0, 7, 10), WallFacing.North);
            AddWallStain(random, new Decorator("wall,charcoal", "", 100, 0, 9, 12), WallFacing.West);
            AddWallStain(random, new Decorator("wall,charcoal", "", 100, 0, 9, 12), WallFacing.East);
            // 'wet'
            AddWallStain(random, new Decorator("wall,leak", "", 100, 0, 6, 8), WallFacing.North);
            // Leaks follow the same split: North gets 6, 8, while West and East get 7, 10.
            AddWallStain(random, new Decorator("wall,leak", "", 100, 0, 7, 10), WallFacing.West);
            AddWallStain(random, new Decorator("wall,leak", "", 100, 0, 7, 10), WallFacing.East);

            // Floor stains take no facing and use the same 9, 12 numbers as the side walls.
            AddFloorStain(random, new Decorator("floor,dirt", "", 100, 0, 9, 12));
            AddFloorStain(random, new Decorator("floor,charcoal", "", 100, 0, 9, 12));



            // The large fireplace is the only major entry with the 1, 0, 0 pattern, and its
            // "fireplace" tag is the one named in RequireAndReward further down.
            AddMajor(random, new Decorator("fireplace,large", "", 100, 1, 0, 0));
            AddMajor(random, new Decorator("table,kitchen", "", 100, 0, 1, 2));
            AddMajor(random, new Decorator("shelf,cooking", "", 100, 0, 3, 6));
            AddMajor(random, new Decorator("crate-stacking", "", 100, 0, 1, 3));
            AddMajor(random, new Decorator("barrel-stacking", "", 100, 0, 1, 3));

            AddFillable(random, new Decorator("bucket"));
            AddFillable(random, new Decorator("food"));
            AddFillable(random, new Decorator("cooking"));
            AddFillable(random, new Decorator("crate"));
            AddFillable(random, new Decorator("pan"));
            AddFillable(random, new Decorator("bench"));
            AddFillable(random, new Decorator("chair"));
            //match the stacking in the corner
            AddFillable(random, new Decorator("barrel-stacking"));
            // Each stacking fillable has an "-up" partner registered next to it.
            AddFillable(random, new Decorator("barrel-stacking-up"));
            AddFillable(random, new Decorator("crate-stacking"));
            AddFillable(random, new Decorator("crate-stacking-up"));
            AddFillable(random, new Decorator("hanging-pot"));

            // Straw rugs, wine crates and storage barrels pass 50 as their first number, where the
            // other minors pass 100.
            AddMinor(random, new Decorator("straw,rug", "", 50, 0, 0, 0));
            // The cauldron entry is the only minor here that uses the overload without the second
            // string.
            AddMinor(random, new Decorator("cauldron", 100, 0, 1, 3));
            AddMinor(random, new Decorator("wine,crate", "", 50, 0, 0, 0));
            AddMinor(random, new Decorator("barrel,storage", "", 50, 0, 0, 0));
            AddMinor(random, new Decorator("crate", "", 100, 0, 3, 12));
            AddMinor(random, new Decorator("sack", "", 100, 0, 1, 6));
            AddMinor(random, new Decorator("cupboard,cooking", "", 100, 0, 1, 4));
            AddMinor(random, new Decorator("bucket", "", 100, 0, 1, 4));

            AddWallProp(random, new Decorator("stone,small,window", "", 100, 0, 1, 4));

            // The "fireplace" argument matches the tag list of the large fireplace major
            // registered above.
            RequireAndReward("fireplace");

            // Trail rations are configured by a number (10, 20, 40) instead of a lambda. Their
            // trailing arguments fall from 3 to 2 to none as that number rises.
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new TrailRationsLootFactory(10),
                3);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new TrailRationsLootFactory(20),
                2);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new TrailRationsLootFactory(40));
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new FoodCookedGrains()),
                2);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new FoodSmokedVenison()),
                2);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new DrinkCommonWine()));
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new DrinkSmallBeer()),
                3);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new DrinkAle()),
                3);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new ItemPickerLootFactory(() => new DrinkBeer()),
                3);

            // Medium repeats Small's 40 ration entry and the Ale entry with 3; Cider and Mead
            // first appear here and carry over into Large.
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new TrailRationsLootFactory(40));
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new ItemPickerLootFactory(() => new DrinkAle()),
                3);
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new ItemPickerLootFactory(() => new DrinkCider()));
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new ItemPickerLootFactory(() => new DrinkMead()));

            // No Large-tier entry passes a trailing argument.
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkCider()));

            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkMead()));

            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkLongbeardLager()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkGoldenAle()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkSpicedWine()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkFineWine()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkSparklingWine()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkFeyKiss()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkKassianWhiskey()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkTrollBloodwine()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkJijijack()));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new ItemPickerLootFactory(() => new DrinkMinotaursMane()));
            // The cookbook factory takes no arguments at all.
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new CookbookLootFactory());
        }
    }
}
