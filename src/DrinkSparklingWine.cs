/*
 * Represents the sparkling wine drink: the constructor attaches a new BottleSparklingWine under
 * the Wine category. The drink reports the wine legacy stat id, and the save row restores a
 * DrinkSparklingWine.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkSparklingWine : Drink
	{
    /// <summary>
    /// Drink.Create builds this class for DrinkType.DrinkSparklingWine; Drink.BasicRecipes contains
    /// no sparkling wine recipe.
    /// </summary>
    public DrinkSparklingWine() {
      sourceContainer = new BottleSparklingWine();
      sourceCategory = ItemTag.Wine;
    }

    /// <summary>
    /// Overrides the base stat id with the same wine id BottleWine uses.
    /// </summary>
    protected override string GetLegacyStatId()
    {
      return Legacy.ItemLegacyStatProvider.Id.Wine;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkSparklingWine.DataRow newData = new DrinkSparklingWine.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkSparklingWine.DataRow).ToString();
      }

      public override ISaveable Extract() {
        DrinkSparklingWine drinkSparklingWine = new DrinkSparklingWine();
        SetBaseItem(drinkSparklingWine);
        return drinkSparklingWine;
      }
    }
  }
}
