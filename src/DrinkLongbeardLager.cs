/*
 * Represents the Longbeard lager drink: the constructor attaches a new BottleLongbeardLager under
 * the Ale category, and the save row rebuilds a DrinkLongbeardLager on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkLongbeardLager : Drink
	{
    public DrinkLongbeardLager() {
      sourceContainer = new BottleLongbeardLager();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      // Returns the id already stored in visitedObjects, so this drink is written once however
      // many times it is reached during a save.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkLongbeardLager.DataRow newData = new DrinkLongbeardLager.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkLongbeardLager.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkLongbeardLager drinkLongbeardLager = new DrinkLongbeardLager();
        SetBaseItem(drinkLongbeardLager);
        return drinkLongbeardLager;
      }
    }
  }
}
