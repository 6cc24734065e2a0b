/*
 * Gives the Minotaur's Mane bottle, one of the four picks of BottleSpirit.CreateRandomSpirit, its
 * design data key and save row type, so loading rebuilds a BottleMinotaursMane instead of a plain
 * BottleSpirit.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleMinotaursMane : BottleSpirit
	{
    protected override string GetDesignDataName() {
      return "BottleMinotaursMane";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleMinotaursMane.DataRow newData = new BottleMinotaursMane.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : BottleSpirit.BottleSpiritDataRow
    {
      /// <summary>
      /// The BottleSpiritDataRow constructor runs first; the id and rowType assigned here overwrite
      /// its values.
      /// </summary>
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleMinotaursMane.DataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleMinotaursMane bottleMinotaursMane = new BottleMinotaursMane();
        SetBaseItem(bottleMinotaursMane);
        return bottleMinotaursMane;
      }
    }
  }
}
