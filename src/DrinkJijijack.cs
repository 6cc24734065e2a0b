/*
 * Represents the Jijijack drink: the constructor attaches a new BottleJijijack under the Spirit
 * category, and the save row brings back a DrinkJijijack on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkJijijack : Drink
	{
    public DrinkJijijack() {
      sourceContainer = new BottleJijijack();
      sourceCategory = ItemTag.Spirit;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkJijijack.DataRow newData = new DrinkJijijack.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        // The id drawn here replaces the one the DrinkDataRow constructor drew before it, so each
        // new row takes two ids from GetNextId.
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkJijijack.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkJijijack drinkJijijack = new DrinkJijijack();
        SetBaseItem(drinkJijijack);
        return drinkJijijack;
      }
    }
  }
}
