/*
 * Represents the Minotaur's Mane drink: the constructor attaches a new BottleMinotaursMane under
 * the Spirit category, and its save row restores a DrinkMinotaursMane on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkMinotaursMane : Drink
	{
    public DrinkMinotaursMane() {
      sourceContainer = new BottleMinotaursMane();
      sourceCategory = ItemTag.Spirit;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkMinotaursMane.DataRow newData = new DrinkMinotaursMane.DataRow();
      // SaveRow receives the row and this drink before SetBaseItemRow fills in the item fields and
      // the container id.
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkMinotaursMane.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkMinotaursMane drinkMinotaursMane = new DrinkMinotaursMane();
        SetBaseItem(drinkMinotaursMane);
        return drinkMinotaursMane;
      }
    }
  }
}
