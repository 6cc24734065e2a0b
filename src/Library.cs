/*
 * Configures the library room with much larger bounds than the other rooms here, a camera
 * override, ornate materials and fixed ceiling options. Decorators are registered in clusters,
 * such as a stairway, window columns, a fireplace seating area, three bookcase walls and a
 * set-piece cupboard. Each cluster is followed by a Require or RequireAndReward call naming a tag
 * from it. The loot table mixes coins, school books and a treasure map, and all of it is skipped
 * while ApplicationMaster.isLoading is set.
 */
using System;
using Defiance;

namespace Archmage
{
    public class Library : DungeonRoom
    {
        public Library(System.Random random) : base(random)
        {
            if (ApplicationMaster.isLoading)
                return;

            name = "Library";
            type = RoomTypeDungeon.Library;
            // The y minimum and maximum are both 14, so only x and z have a range here.
            xMin = 24;
            xMax = 26;
            yMin = 14;
            yMax = 14;
            zMin = 20;
            zMax = 22;
            // The override is built by appending "Library" to the cameraOverridePath value.
            dungeonCameraTransformOverride = cameraOverridePath + "Library";
            materialType = "ornate";

            // Every ceiling option is pinned to 1 or 0, so none of these six settings varies
            // between instances.
            chanceOfArchedCeiling = 1f;
            chanceOfCeilingBeams = 0f;
            chanceOfChandeliers = 0f;
            chanceOfMoulding = 0f;
            chanceOfBaseboards = 0f;
            chanceOfColumns = 0f;

            // The first two values (11, 4) are far above the 0.8 to 1.5 the other rooms pass.
            AddDefaultStainProfile(random, 11f, 4f, 0);
            AddMajor(random, new Decorator("stairway,center,grand", "", 100, 1, 0, 0));
            AddFillable(random, new Decorator("table,study", ""));
            AddFillable(random, new Decorator("chair,ornate,seating", ""));
            AddFillable(random, new Decorator("bookcase,cupboard", ""));
            AddFillable(random, new Decorator("bookcase,cupboard,collection", ""));
            AddFillable(random, new Decorator("rug,painting", ""));
            AddFillable(random, new Decorator("bookcase,vertical,high", "fill,stacking,stacking-left,stacking-right"));

            // RequireAndReward names the stairway tag, while the later clusters use plain Require.
            RequireAndReward("stairway");

            AddMajor(random, new Decorator("column,library,windows,west", "", 100, 1, 0, 0));
            AddMajor(random, new Decorator("column,library,windows,east", "", 100, 1, 0, 0));
            // A single "column" requirement follows both the west and the east window-column
            // entries.
            Require("column");

            AddMajor(random, new Decorator("fireplace,table,fancy", "large,anywall", 100, 1, 0, 0));
            AddFillable(random, new Decorator("couch"));
            AddFillable(random, new Decorator("coffee-table"));
            AddFillable(random, new Decorator("reading"));
            AddFillable(random, new Decorator("cup"));
            AddFillable(random, new Decorator("rug,painting", ""));
            // Both the coffee table and the couch are fillables of the fireplace cluster, and each
            // gets its own Require call.
            Require("coffee-table");
            Require("couch");

            // Each bookcase wall (north, east, west) is followed by the same three fillables, and
            // one Require("bookcase") after all three covers them.
            AddMajor(random, new Decorator("bookcase,vertical,high,fill,north", ""));
            AddFillable(random, new Decorator("ladder,ulong", ""));
            AddFillable(random, new Decorator("collection,bookcase,library", ""));
            AddFillable(random, new Decorator("collection,book,single,library", ""));

            AddMajor(random, new Decorator("bookcase,vertical,high,fill,east", ""));
            AddFillable(random, new Decorator("ladder,ulong", ""));
            AddFillable(random, new Decorator("collection,bookcase,library", ""));
            AddFillable(random, new Decorator("collection,book,single,library", ""));

            AddMajor(random, new Decorator("bookcase,vertical,high,fill,west", ""));
            AddFillable(random, new Decorator("ladder,ulong", ""));
            AddFillable(random, new Decorator("collection,bookcase,library", ""));
            AddFillable(random, new Decorator("collection,book,single,library", ""));
            Require("bookcase");

            AddMajor(random, new Decorator("book cupboard,library,set-piece", "", 100, 1, 0, 0));
            Require("book cupboard");

            AddWallProp(random, new Decorator("wall ornate"));

            AddMinor(random, new Decorator("wallchest", 50, 0, 0, 1));

            // Coin ranges step up by tier (25–50, 50–75, 75–100), while the trailing argument
            // falls from 7 to 3 to none. School books go from 1 to 2.
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new CoinLootFactory(25, 50, 1),
                7);
            lootTable.Add(
                TieredLootTable.Tier.Small,
                new BookLootFactory(BookType.School),
                1);
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new CoinLootFactory(50, 75, 1),
                3);
            lootTable.Add(
                TieredLootTable.Tier.Medium,
                new BookLootFactory(BookType.School),
                1);
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new CoinLootFactory(75, 100, 1));
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new BookLootFactory(BookType.School),
                2);
            lootTable.Add(
                TieredLootTable.Tier.Large,
                new TreasureMapLootFactory());
        }
    }
}
