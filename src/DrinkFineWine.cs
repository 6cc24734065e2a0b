/*
 * Represents the fine wine drink: the constructor attaches a new BottleFineWine under the Wine
 * category. The drink reports the wine legacy stat id, and its save row restores a DrinkFineWine.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkFineWine : Drink
	{
    public DrinkFineWine() {
      sourceContainer = new BottleFineWine();
      sourceCategory = ItemTag.Wine;
    }

    protected override string GetLegacyStatId()
    {
      return Legacy.ItemLegacyStatProvider.Id.Wine;
    }

    public override ulong CreateDataRow() {
      // Skips writing a second row when this drink was already saved, returning the id from
      // visitedObjects.
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkFineWine.DataRow newData = new DrinkFineWine.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkFineWine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkFineWine drinkFineWine = new DrinkFineWine();
        SetBaseItem(drinkFineWine);
        return drinkFineWine;
      }
    }
  }
}
