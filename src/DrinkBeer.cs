/*
 * Represents the beer drink: the constructor attaches a new BottleBeer as container under the Ale
 * category, and the save row rebuilds a DrinkBeer on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkBeer : Drink
	{
    public DrinkBeer() {
      sourceContainer = new BottleBeer();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      // An object already written this save returns its recorded id rather than writing a second
      // row.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkBeer.DataRow newData = new DrinkBeer.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkBeer.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkBeer drinkBeer = new DrinkBeer();
        SetBaseItem(drinkBeer);
        return drinkBeer;
      }
    }
  }
}
