/*
 * Gives the spiced wine bottle, a BottleWine subtype and one of CreateRandomWine's four picks, its
 * design data key and save row, so loading recreates a BottleSpicedWine.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleSpicedWine : BottleWine
	{
    protected override string GetDesignDataName() {
      return "BottleSpicedWine";
    }

    public override ulong CreateDataRow() {
      // An object already visited returns its recorded id, so a bottle reached twice during one
      // save is written once.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleSpicedWine.DataRow newData = new BottleSpicedWine.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleWine.BottleWineDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleSpicedWine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleSpicedWine bottleSpicedWine = new BottleSpicedWine();
        SetBaseItem(bottleSpicedWine);
        return bottleSpicedWine;
      }
    }
  }
}
