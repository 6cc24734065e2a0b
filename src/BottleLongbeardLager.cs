/*
 * Gives the Longbeard lager bottle, a BottleAle subtype, its design data key and save row.
 * DrinkLongbeardLager creates one as its source container, and this row keeps that bottle's exact
 * type across a save.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleLongbeardLager : BottleAle
	{
    protected override string GetDesignDataName() {
      return "BottleLongbeardLager";
    }

    public override ulong CreateDataRow() {
      // Repeat calls in one save return the id recorded the first time instead of writing a second
      // row.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleLongbeardLager.DataRow newData = new BottleLongbeardLager.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleAle.BottleAleDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleLongbeardLager.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleLongbeardLager bottleLongbeardLager = new BottleLongbeardLager();
        SetBaseItem(bottleLongbeardLager);
        return bottleLongbeardLager;
      }
    }
  }
}
