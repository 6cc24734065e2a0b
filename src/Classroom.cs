/*
 * Configures a classroom room: size ranges on three axes, a study and a desk decorator, and one
 * loot entry in each of the small, medium and large tiers.
 */
using System;

using UnityEngine;

namespace Archmage
{
  public class Classroom : DungeonRoom
  {
    public Classroom(System.Random random) : base(random)
    {
      if (ApplicationMaster.isLoading) { return; }
      name = "Classroom";
      type = RoomTypeDungeon.Classroom;
      xMin = 6; xMax = 10;
      yMin = 4; yMax = 6;
      zMin = 10; zMax = 14;

      AddMajor(random, new Decorator("study", 100, 1));
      // Because must is 1, Decorator.HowMany returns 1 here before the min of 10 and max of 20 are
      // ever read.
      AddMajor(random, new Decorator("desk", 100, 1, 10, 20));

      lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() =>
      {
        return new Torch();
      }), 1);

      lootTable.Add(TieredLootTable.Tier.Medium, new CoinLootFactory(TreasureMaster.QuestRewardTiny(random)), 1);

      lootTable.Add(TieredLootTable.Tier.Large, new BookLootFactory(random), 1);
    }
  }
}
