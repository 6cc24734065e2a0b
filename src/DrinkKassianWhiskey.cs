/*
 * Represents the Kassian whiskey drink: the constructor attaches a new BottleKassianWhiskey under
 * the Spirit category, and its save row restores a DrinkKassianWhiskey on load.
 */
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class DrinkKassianWhiskey : Drink
	{
    public DrinkKassianWhiskey() {
      sourceContainer = new BottleKassianWhiskey();
      sourceCategory = ItemTag.Spirit;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      DrinkKassianWhiskey.DataRow newData = new DrinkKassianWhiskey.DataRow();
      GameSaveSystem.SaveRow(newData, this);
      // Filling the row also saves the BottleKassianWhiskey container through its own
      // CreateDataRow and keeps that row's id.
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class DataRow : Drink.DrinkDataRow
    {
      public DataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(DrinkKassianWhiskey.DataRow).ToString();
      }

      public override ISaveable Extract() {
        // The new drink starts with a fresh container from the constructor; Drink.FillReference
        // links the saved one by id.
        DrinkKassianWhiskey drinkKassianWhiskey = new DrinkKassianWhiskey();
        SetBaseItem(drinkKassianWhiskey);
        return drinkKassianWhiskey;
      }
    }
  }
}
