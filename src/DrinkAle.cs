/*
 * Represents the ale drink: its constructor sets a new BottleAle as container under the Ale
 * category, and its save row keeps the DrinkAle type across a load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkAle : Drink
	{
    public DrinkAle() {
      sourceContainer = new BottleAle();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkAle.DataRow newData = new DrinkAle.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkAle.DataRow).ToString();
      }

      public override ISaveable Extract() {
        // The constructor gives this new drink a fresh BottleAle; Drink.FillReference can then
        // replace it with the container saved by id.
        DrinkAle drinkAle = new DrinkAle();
        SetBaseItem(drinkAle);
        return drinkAle;
      }
    }
  }
}
