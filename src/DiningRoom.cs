/*
 * Configures a dining room with four tables and chance-based candle, drinking, eating and bottle
 * decorators in its library. It fills loot in three tiers from food, trail rations, small
 * paintings and small sculptures.
 */
using System;
using Defiance;

using UnityEngine;

namespace Archmage
{
  public class DiningRoom : DungeonRoom
  {
    public DiningRoom(System.Random random) : base(random)
    {
      if (ApplicationMaster.isLoading) { return; }
      name = "DiningRoom";
      type = RoomTypeDungeon.Dining;
      xMin = 6; xMax = 10;
      yMin = 4; yMax = 6;
      zMin = 10; zMax = 14;

      // A must of 4 makes HowMany return 4 tables on every call.
      AddMajor(random, new Decorator("table", 100, 4));

      // These use the noun-and-chance constructor with must 0 and max 0, so HowMany yields 1. The
      // count then drops to 0 when utility.d100 rolls at or above the chance, here 50.
      library.Add(new Decorator("candle", 50));
      library.Add(new Decorator("drinking", 75));
      library.Add(new Decorator("eating", 75));
      library.Add(new Decorator("bottle", 50));

      // Add loot
      lootTable.Add(TieredLootTable.Tier.Small, new ItemPickerLootFactory(() =>
      {
        // The lambda builds a new Foodstuff each time it is invoked, so separate picks never share
        // one item.
        return new Foodstuff();
      }), 2);
      lootTable.Add(TieredLootTable.Tier.Small, new TrailRationsLootFactory(10), 1);

      lootTable.Add(TieredLootTable.Tier.Medium, new TrailRationsLootFactory(20), 10);
      lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() =>
      {
        return new PaintingSmall();
      }), 1);
      lootTable.Add(TieredLootTable.Tier.Medium, new ItemPickerLootFactory(() =>
      {
        return new SculptureSmall();
      }), 1);

      // The Large tier repeats the Medium trail rations, painting and sculpture entries and adds a
      // TrailRationsLootFactory(40) entry.
      lootTable.Add(TieredLootTable.Tier.Large, new TrailRationsLootFactory(20), 10);
      lootTable.Add(TieredLootTable.Tier.Large, new TrailRationsLootFactory(40), 2);
      lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() =>
      {
        return new PaintingSmall();
      }), 1);
      lootTable.Add(TieredLootTable.Tier.Large, new ItemPickerLootFactory(() =>
      {
        return new SculptureSmall();
      }), 1);

    }
  }
}
