/*
 * Configures a crypt room with y fixed at 5, x from 8 to 9 and z from 12 to 25. Columns are forced
 * on, and baseboards, beams, chandeliers and moulding get zero chance. It requires a drain, a
 * shelf, an arch and spider webs, and centers a door on the north wall. It fills three loot tiers
 * with coin, ring and necklace factories.
 */
using System;

using UnityEngine;

namespace Archmage
{
  public class Crypt : DungeonRoom
  {
    public Crypt(System.Random random) : base (random)
    {
      // While ApplicationMaster.isLoading is set, everything after the base constructor is
      // skipped, so name, type, sizes, decorators and loot are left unset here.
      if (ApplicationMaster.isLoading) { return; }
      name = "Crypt";
      type = RoomTypeDungeon.Crypt;
      xMin = 8; xMax = 9;
      yMin = 5; yMax = 5;
      zMin = 12; zMax = 25;
      chanceOfArchedCeiling = 0.3f;
      chanceOfBaseboards = 0.0f;
      chanceOfCeilingBeams = 0.0f;
      chanceOfChandeliers = 0.0f;
      chanceOfMoulding = 0.0f;
      chanceOfColumns = 1.0f;

      // The two-string constructor makes a tag query with chance 100 and must 1. The empty
      // excluded string splits into a single empty tag.
      AddMajor(random, new Decorator("drain,center", ""));
      Require("drain", 1);

      AddMajor(random, new Decorator("cryptshelf,west", ""));
      // The one-string constructor keeps the noun exactly as given. It skips the lowercasing that
      // the noun-and-chance constructor applies.
      AddFillable(random, new Decorator("mummy"));       
      AddFillable(random, new Decorator("candle,melting", ""));
      AddMajor(random, new Decorator("cryptshelf,east", ""));
      AddFillable(random, new Decorator("mummy"));       
      AddFillable(random, new Decorator("candle,melting", ""));
      Require("cryptshelf", 1);

      CenterDoor(WallFacing.North);

      AddMajor(random, new Decorator("arch,entrance,crypt", ""));
      AddFillable(random, new Decorator("candle,melting", ""));
      Require("arch", 1);

      // With must at 0, HowMany draws a count from utility.RandomRange(random, 1, 6), then sets it
      // to 0 whenever utility.d100 rolls 85 or more.
      AddMajor(random, new Decorator("dirt-pile", 85, 0, 1, 6));

      // Each web decorator draws its count between its own min and max, here 5 and 20 for floor
      // webs.
      AddMajor(random, new Decorator("spider-web,floor", "", 100, 0, 5, 20));
      AddMajor(random, new Decorator("spider-web,wall,north", "", 100, 0, 10, 16));
      AddMajor(random, new Decorator("spider-web,wall,east", "", 100, 0, 15, 25));
      AddMajor(random, new Decorator("spider-web,wall,west", "", 100, 0, 15, 25));
      Require("spider-web", 1);

      lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardTiny()), 5);
      lootTable.Add(TieredLootTable.Tier.Small, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 4);

      lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardSmall()), 4);
      lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardMedium()), 1);

      lootTable.Add(TieredLootTable.Tier.Large, new CoinLootFactory(TreasureMaster.QuestRewardMedium()), 4);
      lootTable.Add(TieredLootTable.Tier.Large, new RingLootFactory(1, 2), 1);
      lootTable.Add(TieredLootTable.Tier.Large, new NecklaceLootFactory(), 1);
    }
  }
}
