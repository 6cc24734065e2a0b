/*
 * Serves as the base wine bottle: it picks a random wine bottle, supplies its design data key and
 * the wine legacy stat id, and saves through BottleWineDataRow. The wine bottle subtypes extend
 * that row class for their own rows.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;

namespace Archmage {
  public class BottleWine : Item
  {
    /// <summary>
    /// Unlike CreateRandomSpirit, the list includes a plain BottleWine, so the base bottle is one
    /// of the four possible results.
    /// </summary>
    public static BottleWine CreateRandomWine() {
      return Defiance.utility.ChooseOne(new List<BottleWine>() {
        new BottleWine(),
        new BottleSpicedWine(),
        new BottleFineWine(),
        new BottleSparklingWine(),
      });
    }

    protected override string GetDesignDataName() {
      return "BottleWine";
    }

    /// <summary>
    /// DrinkCommonWine, DrinkFineWine and DrinkSparklingWine return this same wine id.
    /// </summary>
    protected override string GetLegacyStatId()
    {
      return Legacy.ItemLegacyStatProvider.Id.Wine;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleWine.BottleWineDataRow newData = new BottleWine.BottleWineDataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class BottleWineDataRow : Item.ItemDataRow
    {
      public BottleWineDataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleWine.BottleWineDataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleWine bottleWine = new BottleWine();
        SetBaseItem(bottleWine);
        return bottleWine;
      }
    }
  }
}
