/*
 * Configures a dimensional gate room with the classroom's size ranges and a default stain profile,
 * adding no decorators or loot.
 */
using System;

using UnityEngine;

namespace Archmage
{
  public class DimensionalGate : DungeonRoom
  {
    public DimensionalGate(System.Random random) : base(random)
    {
      if (ApplicationMaster.isLoading) { return; }
      name = "DimensionalGate";
      type = RoomTypeDungeon.DimensionalGate;

      xMin = 6; xMax = 10;
      yMin = 4; yMax = 6;
      zMin = 10; zMax = 14;

      AddDefaultStainProfile(random, 1.0f, 1.0f, 0.0f);
    }
  }
}
