/*
 * Represents the mead drink: the constructor attaches a new BottleMead under the Ale category, and
 * the save row brings back a DrinkMead on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkMead : Drink
	{
    public DrinkMead() {
      sourceContainer = new BottleMead();
      sourceCategory = ItemTag.Ale;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkMead.DataRow newData = new DrinkMead.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        // Example tag: "Archmage.DrinkMead+DataRow"; it overwrites the tag set by the DrinkDataRow
        // constructor, which runs first.
        rowType = typeof(DrinkMead.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkMead drinkMead = new DrinkMead();
        SetBaseItem(drinkMead);
        return drinkMead;
      }
    }
  }
}
