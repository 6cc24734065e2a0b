/*
 * Represents the Fey kiss drink: its container is a plain BottleSpirit rather than a named spirit
 * bottle, under the Spirit category, and its save row restores a DrinkFeyKiss.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkFeyKiss : Drink
	{
    public DrinkFeyKiss() {
      sourceContainer = new BottleSpirit();
      sourceCategory = ItemTag.Spirit;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkFeyKiss.DataRow newData = new DrinkFeyKiss.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkFeyKiss.DataRow).ToString();
      }

      public override ISaveable Extract() {
        // Each call builds a new drink with a new BottleSpirit before SetBaseItem copies the saved
        // fields onto it.
        DrinkFeyKiss drinkFeyKiss = new DrinkFeyKiss();
        SetBaseItem(drinkFeyKiss);
        return drinkFeyKiss;
      }
    }
  }
}
