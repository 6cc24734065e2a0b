/*
 * Serves as the base class for drinks: it reads alcohol and wellbeing from the item template,
 * builds the description text, hands use to the player, converts a drink to a shop entry, and maps
 * DrinkType values to subclasses. On save, CreateDataRow writes a DrinkDataRow that also stores
 * the source container's row id, written through that container's own CreateDataRow. On load,
 * Extract builds a fresh drink, and FillReference swaps in the saved container by id.
 */
using System;
using System.Text;
using System.Collections.Generic;
using UnityEngine;
using Defiance.SaveSystem;
using DG.Tweening;

namespace Archmage {
	public class Drink : Gear
	{
    public enum DrinkType { DrinkCider, DrinkLongbeardLager, DrinkSparklingWine, DrinkGoldenAle, DrinkMead, DrinkAle, DrinkSmallBeer, DrinkJijijack, DrinkKassianWhiskey, DrinkBeer, DrinkTrollBloodwine, DrinkSpicedWine, DrinkFineWine, DrinkCommonWine, DrinkFeyKiss, DrinkMinotaursMane }
    
    [DesignAttribute]
    public int alcohol { get { return newItemTemplate?.GetInstanceValueOrDefault<int>("alcohol", 0, ownerContext) ?? 0; } }
    [DesignAttribute]
    public int wellbeing { get { return newItemTemplate?.GetInstanceValueOrDefault<int>("wellbeing", 0, ownerContext) ?? 0; } }
    
    /// <summary>
    /// Holds the bottle the drink came from; subclass constructors set a new one, and it is saved
    /// as a row id and restored in FillReference.
    /// </summary>
    public Item sourceContainer;
    public ItemTag sourceCategory;
    public List<Buff> buffs;

    public override string ToString() {
      // Example: name "Ale", quality 3, wellbeing 2 and gold value 10 print as "Ale - 3a 2 10g".
      return string.Format("{0} - {1}a {2} {3}g",GetName(),quality,wellbeing,GetGoldValue());
    }

    protected override void RefreshDescriptionState() {
      StringBuilder itemText = new StringBuilder();
      itemText.Append(string.Format("{0} Wellbeing, {1} Alcohol", Tag.GoodBadNumber(wellbeing), Tag.GoodBadNumber(alcohol)));
      if (buffs != null && buffs.Count > 0) {
        itemText.Append(Tag.Line());
        foreach (Buff buff in buffs) {
          // The full buff description is appended once per skill adjustment, so a buff with two
          // adjustments shows twice and one with none shows nothing.
          foreach (var entry in buff.skillAdjustments) {
            itemText.Append(string.Format("{0}",Tag.Color(Tag.Colors.Blue, BuffUIText.GetFullBuffDescription(buff))));
          }
        }
      }
      itemSpecificText = itemText.ToString();
    }

    public override string UseDescription() {
      return "Drink";
    }

    protected override void UseInternal(System.Random random = null) {
      Game.Instance.player.Drink(this);
    }

    public static implicit operator ItemOrService(Drink d) {
      // Creates a shop entry priced at the drink's gold value, with the drink as payload and
      // putInInventory set to false; a null Drink throws here because d.GetName() is called.
      return new ItemOrService(d.GetName(),"BUY_DRINK",d.GetGoldValue(),0) { payload = d, putInInventory = false };
    }

    /// <summary>
    /// Returns a new list of fifteen recipe objects on every call; the DrinkSparklingWine enum
    /// value has no recipe in it.
    /// </summary>
    public static List<Recipe> BasicRecipes() {
      return new List<Recipe>() {
        new RecipeSmallBeer(),
        new RecipeAle(),
        new RecipeBeer(),
        new RecipeCider(),
        new RecipeMead(),
        new RecipeLongbeardLager(),
        new RecipeGoldenAle(),
        new RecipeCommonWine(),
        new RecipeSpicedWine(),
        new RecipeFineWine(),
        new RecipeFeyKiss(),
        new RecipeJijijack(),
        new RecipeKassianWhiskey(),
        new RecipeMinotaursMane(),
        new RecipeTrollBloodwine()
      };
    }

    public static Drink Create(DrinkType type) {
			Drink drink;
      switch (type) {
        case DrinkType.DrinkCider: drink = new DrinkCider(); break;
        case DrinkType.DrinkLongbeardLager: drink = new DrinkLongbeardLager(); break;
        case DrinkType.DrinkSparklingWine: drink = new DrinkSparklingWine(); break;
        case DrinkType.DrinkGoldenAle: drink = new DrinkGoldenAle(); break;
        case DrinkType.DrinkMead: drink = new DrinkMead(); break;
        case DrinkType.DrinkAle: drink = new DrinkAle(); break;
        case DrinkType.DrinkSmallBeer: drink = new DrinkSmallBeer(); break;
        case DrinkType.DrinkJijijack: drink = new DrinkJijijack(); break;
        case DrinkType.DrinkKassianWhiskey: drink = new DrinkKassianWhiskey(); break;
        case DrinkType.DrinkBeer: drink = new DrinkBeer(); break;
        case DrinkType.DrinkTrollBloodwine: drink = new DrinkTrollBloodwine(); break;
        case DrinkType.DrinkSpicedWine: drink = new DrinkSpicedWine(); break;
        case DrinkType.DrinkFineWine: drink = new DrinkFineWine(); break;
        case DrinkType.DrinkCommonWine: drink = new DrinkCommonWine(); break;
        case DrinkType.DrinkFeyKiss: drink = new DrinkFeyKiss(); break;
        case DrinkType.DrinkMinotaursMane: drink = new DrinkMinotaursMane(); break;
        // Reached only by values outside the enum, such as (DrinkType)99, which return null.
        default: drink = null; break;
			}
			return drink;
    }

    public override ulong CreateDataRow() {
      if (GameSaveSystem.visitedObjects.ContainsKey(this))
        return GameSaveSystem.visitedObjects[this];
      Drink.DrinkDataRow newData = new Drink.DrinkDataRow();
      GameSaveSystem.SaveRow(newData, this);
      newData.SetBaseItemRow(this);
      return newData.id;
    }

    public override void FillReference(BaseDataRow row) {
      base.FillReference(row);
      // The cast throws InvalidCastException if the row is not a DrinkDataRow.
      Drink.DrinkDataRow drinkRow = (Drink.DrinkDataRow)row;
      // The GetById result is cast with as, so anything that is not an Item becomes null.
      sourceContainer = GameSaveSystem.GetById(drinkRow.sourceContainer) as Item;
    }

    public class DrinkDataRow : Item.ItemDataRow
    {
      public DrinkDataRow() {
        id = GameSaveSystem.GetNextId();
        rowType = typeof(Drink.DrinkDataRow).ToString();
      }

      /// <summary>
      /// Stores the row id of the source container, or 0 when the drink has none.
      /// </summary>
      public ulong sourceContainer;

      public override ISaveable Extract() {
        Drink drink = new Drink();
        SetBaseItem(drink);
        return drink;
      }

      public override void SetBaseItemRow(Item item) {
        base.SetBaseItemRow(item);
        Drink drink = item as Drink;
        // Calling the container's CreateDataRow writes its row, or reuses its id if it was already
        // written this save.
        sourceContainer = drink.sourceContainer?.CreateDataRow() ?? 0UL;
      }
    }
  }
}
