/*
 * Gives the sparkling wine bottle, a BottleWine subtype and one of CreateRandomWine's four picks,
 * its design data key and save row. DrinkSparklingWine creates one as its source container.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleSparklingWine : BottleWine
	{
    protected override string GetDesignDataName() {
      return "BottleSparklingWine";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleSparklingWine.DataRow newData = new BottleSparklingWine.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleWine.BottleWineDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        // This runs after the BottleWineDataRow constructor, so this tag,
        // "Archmage.BottleSparklingWine+DataRow", replaces the base one.
        rowType = typeof(BottleSparklingWine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleSparklingWine bottleSparklingWine = new BottleSparklingWine();
        SetBaseItem(bottleSparklingWine);
        return bottleSparklingWine;
      }
    }
  }
}
