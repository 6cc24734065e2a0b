/*
 * Gives the fine wine bottle, a BottleWine subtype, its design data key and its own save row type,
 * so saving and loading keep it a BottleFineWine rather than a plain BottleWine.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleFineWine : BottleWine
	{
    protected override string GetDesignDataName() {
      return "BottleFineWine";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleFineWine.DataRow newData = new BottleFineWine.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleWine.BottleWineDataRow
    {
      /// <summary>
      /// Runs after the BottleWineDataRow constructor, so the id and rowType set here replace the
      /// ones set there.
      /// </summary>
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleFineWine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleFineWine bottleFineWine = new BottleFineWine();
        SetBaseItem(bottleFineWine);
        return bottleFineWine;
      }
    }
  }
}
