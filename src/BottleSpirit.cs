/*
 * Acts as the base spirit bottle, offering a random pick among its four named subtypes plus its
 * own design data key and save row. The subtype bottles derive their DataRow classes from
 * BottleSpiritDataRow here.
 */
using System.Collections.Generic;
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;


namespace Archmage{
	public class BottleSpirit : Item
	{
    /// <summary>
    /// Builds one instance of each of the four spirit bottles on every call and returns the one
    /// Defiance.utility.ChooseOne selects; a plain BottleSpirit is not among the choices.
    /// </summary>
    public static BottleSpirit CreateRandomSpirit() {
      return Defiance.utility.ChooseOne(new List<BottleSpirit>() {
        new BottleJijijack(),
        new BottleKassianWhiskey(),
        new BottleMinotaursMane(),
        new BottleTrollBloodwine(),
      });
    }

    protected override string GetDesignDataName() {
      return "BottleSpirit";
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      BottleSpirit.BottleSpiritDataRow newData = new BottleSpirit.BottleSpiritDataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public class BottleSpiritDataRow : Item.ItemDataRow
    {
      public BottleSpiritDataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(BottleSpirit.BottleSpiritDataRow).ToString();
      }

      public override ISaveable Extract() {
        BottleSpirit bottleSpirit = new BottleSpirit();
        SetBaseItem(bottleSpirit);
        return bottleSpirit;
      }
    }
  }
}
