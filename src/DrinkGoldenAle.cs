/*
 * Represents the golden ale drink: the constructor attaches a new BottleGoldenAle under the Ale
 * category, and the save row rebuilds a DrinkGoldenAle on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkGoldenAle : Drink
	{
    public DrinkGoldenAle() {
      sourceContainer = new BottleGoldenAle();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkGoldenAle.DataRow newData = new DrinkGoldenAle.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      // SetBaseItemRow goes through Drink.DrinkDataRow, which also writes the BottleGoldenAle row
      // and stores its id.
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkGoldenAle.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkGoldenAle drinkGoldenAle = new DrinkGoldenAle();
        SetBaseItem(drinkGoldenAle);
        return drinkGoldenAle;
      }
    }
  }
}
