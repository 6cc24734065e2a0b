/*
 * Represents the cider drink: the constructor attaches a new BottleCider as container and files it
 * under the Ale category, and its save row brings back a DrinkCider on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkCider : Drink
	{
    public DrinkCider() {
      sourceContainer = new BottleCider();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkCider.DataRow newData = new DrinkCider.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        // Set after the DrinkDataRow constructor runs, so this tag, "Archmage.DrinkCider+DataRow",
        // replaces the base one.
        rowType = typeof(DrinkCider.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkCider drinkCider = new DrinkCider();
        SetBaseItem(drinkCider);
        return drinkCider;
      }
    }
  }
}
