/*
 * Represents the common wine drink: the constructor attaches a plain BottleWine, the base bottle
 * type, under the Wine category. The drink reports the wine legacy stat id, and its save row
 * restores a DrinkCommonWine.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkCommonWine : Drink
	{
    public DrinkCommonWine() {
      sourceContainer = new BottleWine();
      sourceCategory = ItemTag.Wine;
    }

    /// <summary>
    /// Returns the same wine id as BottleWine.GetLegacyStatId.
    /// </summary>
    protected override string GetLegacyStatId()
    {
      return Legacy.ItemLegacyStatProvider.Id.Wine;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkCommonWine.DataRow newData = new DrinkCommonWine.DataRow();
      // SaveRow receives the row and this drink before SetBaseItemRow fills it, including the
      // container id.
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkCommonWine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkCommonWine drinkCommonWine = new DrinkCommonWine();
        SetBaseItem(drinkCommonWine);
        return drinkCommonWine;
      }
    }
  }
}
