/*
 * Makes the beer bottle a BottleAle with its own design data key and save row. CreateDataRow
 * writes this object once per save, and DataRow.Extract builds a fresh BottleBeer and lets
 * SetBaseItem copy the saved item fields onto it.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleBeer : BottleAle
	{
    protected override string GetDesignDataName() {
      return "BottleBeer";
    }

    public override ulong CreateDataRow() {
      // Returning the id already recorded keeps one row per object per save.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleBeer.DataRow newData = new BottleBeer.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleAle.BottleAleDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleBeer.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleBeer bottleBeer = new BottleBeer();
        SetBaseItem(bottleBeer);
        return bottleBeer;
      }
    }
  }
}
