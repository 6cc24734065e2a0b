/*
 * Represents the small beer drink: the constructor attaches a new BottleSmallBeer under the Ale
 * category, and the save row rebuilds a DrinkSmallBeer on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkSmallBeer : Drink
	{
    public DrinkSmallBeer() {
      sourceContainer = new BottleSmallBeer();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkSmallBeer.DataRow newData = new DrinkSmallBeer.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkSmallBeer.DataRow).ToString();
      }

      public override ISaveable Extract() {
        // Each call yields a new drink with its own new BottleSmallBeer, before SetBaseItem copies
        // the saved fields onto it.
        DrinkSmallBeer drinkSmallBeer = new DrinkSmallBeer();
        SetBaseItem(drinkSmallBeer);
        return drinkSmallBeer;
      }
    }
  }
}
