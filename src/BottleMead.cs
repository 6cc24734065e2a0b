/*
 * Gives the mead bottle, a BottleAle subtype, its design data key and save row; DrinkMead creates
 * one as its container.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleMead : BottleAle
	{
    protected override string GetDesignDataName() {
      return "BottleMead";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleMead.DataRow newData = new BottleMead.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleAle.BottleAleDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleMead.DataRow).ToString();
      }

      public override ISaveable Extract() {
        // A fresh BottleMead is built here and SetBaseItem copies the saved item fields onto it,
        // so each Extract call returns a new object.
        BottleMead bottleMead = new BottleMead();
        SetBaseItem(bottleMead);
        return bottleMead;
      }
    }
  }
}
