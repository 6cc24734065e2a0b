/*
 * Gives the Kassian whiskey bottle, a BottleSpirit subtype, its design data key and save row.
 * CreateDataRow records it on save, and DataRow.Extract recreates a BottleKassianWhiskey on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleKassianWhiskey : BottleSpirit
	{
    protected override string GetDesignDataName() {
      return "BottleKassianWhiskey";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleKassianWhiskey.DataRow newData = new BottleKassianWhiskey.DataRow();
      // SaveRow takes the empty row and this object first; SetBaseItemRow copies the item's fields
      // into the row afterwards.
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleSpirit.BottleSpiritDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleKassianWhiskey.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleKassianWhiskey bottleKassianWhiskey = new BottleKassianWhiskey();
        SetBaseItem(bottleKassianWhiskey);
        return bottleKassianWhiskey;
      }
    }
  }
}
