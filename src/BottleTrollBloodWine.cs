/*
 * Gives the Troll bloodwine bottle, a BottleSpirit subtype and one of CreateRandomSpirit's picks,
 * its design data key and save row, so a load rebuilds it as BottleTrollBloodwine.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleTrollBloodwine : BottleSpirit
	{
    protected override string GetDesignDataName() {
      return "BottleTrollBloodwine";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleTrollBloodwine.DataRow newData = new BottleTrollBloodwine.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleSpirit.BottleSpiritDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        // The tag becomes "Archmage.BottleTrollBloodwine+DataRow", replacing the one the
        // BottleSpiritDataRow constructor set just before.
        rowType = typeof(BottleTrollBloodwine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleTrollBloodwine bottleTrollBloodwine = new BottleTrollBloodwine();
        SetBaseItem(bottleTrollBloodwine);
        return bottleTrollBloodwine;
      }
    }
  }
}
