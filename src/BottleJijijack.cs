/*
 * Gives the Jijijack bottle, one of the four picks of BottleSpirit.CreateRandomSpirit, its design
 * data key and a save row that rebuilds it as this exact type on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleJijijack : BottleSpirit
	{
    protected override string GetDesignDataName() {
      return "BottleJijijack";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleJijijack.DataRow newData = new BottleJijijack.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleSpirit.BottleSpiritDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        // Example: typeof(...).ToString() here gives "Archmage.BottleJijijack+DataRow", where the
        // '+' marks the nested class.
        rowType = typeof(BottleJijijack.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleJijijack bottleJijijack = new BottleJijijack();
        SetBaseItem(bottleJijijack);
        return bottleJijijack;
      }
    }
  }
}
