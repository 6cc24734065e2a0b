/*
 * Describes a crafting recipe: ingredient pairs, a required facility, skill and difficulty, and a
 * template item it makes. HasIngredients checks one or two inventories, ConsumeIngredients removes
 * the same amounts, and Create builds a new item of the template's type stamped with date, creator
 * and town. Text helpers turn ingredient types into display strings, and the save hooks write the
 * recipe as a row, with GetID using its name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Recipe : ICloneable, ISaveable
	{
		/// <summary>
		/// Every field is excluded from JSON; the recipe subclasses set them in their constructors.
		/// </summary>
		[JsonIgnore] public string name;
		[JsonIgnore] public Type type;
		/// <summary>
		/// Pairs of item type and quantity; every pair must be met.
		/// </summary>
		[JsonIgnore] public List<KeyValuePair<Type, int>> requiredIngredients;
		/// <summary>
		/// Optional alternatives; one pair met in full is enough, and the first one found in list
		/// order is the one consumed.
		/// </summary>
		[JsonIgnore] public List<KeyValuePair<Type, int>> oneOfTheseIngredients;
		[JsonIgnore] public Facilities requiredFacilities;
		[JsonIgnore] public Stat skill;
		[JsonIgnore] public int difficulty;
		[JsonIgnore] public Rarity rarity;

		/// <summary>
		/// Template instance: Create copies only its runtime type, and the text helpers read its
		/// name.
		/// </summary>
		[JsonIgnore] public Item makes;
		[JsonIgnore] public int makesQty;

		/// <summary>
		/// Returns true at once when requiredIngredients is null, which also skips the alternatives
		/// check.
		/// </summary>
		public virtual bool HasIngredients(Inventory daInventory)
		{
			if (requiredIngredients == null)
				return true;

			foreach (KeyValuePair<Type,int> ingredient in requiredIngredients)
			{
				if (!HasIngredient(ingredient, daInventory))
					return false;
			}

			if (oneOfTheseIngredients != null)
			{
				bool found = false;
				foreach (KeyValuePair<Type, int> ingredient in oneOfTheseIngredients)
				{
					List<ItemAggregate> iAggs = daInventory.GetItemAggregatesOfType(ingredient.Key, false);
					if (iAggs.Count > 0 && iAggs[0].quantity >= ingredient.Value)
					{
						found = true;
						break;
					}
				}
				if (!found)
					return false;
			}

			return true;
		}



		/// <summary>
		/// Each pair must be met by one inventory alone, since counts are not added across them: 6
		/// Foodstuff with 4 in i1 and 3 in i2 fails.
		/// </summary>
		public virtual bool HasIngredients(Inventory i1, Inventory i2)
		{
			if (requiredIngredients == null)
				return true;

			foreach (KeyValuePair<Type, int> ingredient in requiredIngredients)
			{
				if (!HasIngredient(ingredient, i1) && !HasIngredient(ingredient, i2))
					return false;
			}

			if (oneOfTheseIngredients != null)
			{
				bool found = false;
				foreach (KeyValuePair<Type, int> ingredient in oneOfTheseIngredients)
				{
					List<ItemAggregate> iAggs1 = i1.GetItemAggregatesOfType(ingredient.Key, false);
					List<ItemAggregate> iAggs2 = i2.GetItemAggregatesOfType(ingredient.Key, false);

					if (iAggs1.Count > 0 && iAggs1[0].quantity >= ingredient.Value || iAggs2.Count > 0 && iAggs2[0].quantity >= ingredient.Value)
					{
						found = true;
						break;
					}
				}
				if (!found)
					return false;
			}

			return true;
		}


		/// <summary>
		/// Builds a throwaway instance of each ingredient type only to read its name; required
		/// names come first, then alternatives.
		/// </summary>
		public List<string> ListOfIngredients()
		{
			List<string> ing = new List<string>();
			foreach (KeyValuePair<Type, int> ingredient in requiredIngredients)
			{
				Item dummyItem = (Item)Activator.CreateInstance(ingredient.Key);
				ing.Add(dummyItem.GetName());
			}
			if (oneOfTheseIngredients != null)
			{
				foreach (KeyValuePair<Type, int> ingredient in oneOfTheseIngredients)
				{
					Item dummyItem = (Item)Activator.CreateInstance(ingredient.Key);
					ing.Add(dummyItem.GetName());
				}
			}

			return ing;
		}

		/// <summary>
		/// Joins the names with commas, so A and B give "A, B"; no names give an empty string.
		/// </summary>
		public string Ingredients()
		{
			string ing = "";
			int entries = 0;
			foreach (string s in ListOfIngredients())
			{
				if (entries >= 1)
					ing += ", ";
				ing += s;
				entries++;
			}
			return ing;
		}

		/// <summary>
		/// Looks only at the first aggregate of the type; none, or a smaller quantity, fails.
		/// </summary>
		public bool HasIngredient(KeyValuePair<Type, int> reqIngredient, Inventory targetInventory)
		{
			List<ItemAggregate> iAggs = targetInventory.GetItemAggregatesOfType(reqIngredient.Key, false);

			if (iAggs.Count == 0)
				return false;

			if (iAggs[0].quantity < reqIngredient.Value)
				return false;

			return true;
		}

		/// <summary>
		/// Call after HasIngredients on the same inventory: it removes every required amount, then
		/// the first alternative present in full.
		/// </summary>
		public virtual void ConsumeIngredients(Inventory daInventory)
		{
			foreach (KeyValuePair<Type, int> op in requiredIngredients)
			{
				daInventory.Remove(op.Key, op.Value);
			}

			if (oneOfTheseIngredients != null)
			{
				foreach (KeyValuePair<Type, int> ingredient in oneOfTheseIngredients)
				{
					List<ItemAggregate> iAggs = daInventory.GetItemAggregatesOfType(ingredient.Key, false);
					if (iAggs.Count > 0 && iAggs[0].quantity >= ingredient.Value)
					{
						daInventory.Remove(ingredient.Key, ingredient.Value);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only the runtime type of makes is used, through its parameterless constructor; origin
		/// stays "unknown" unless the creator's location has a town.
		/// </summary>
		public virtual Item Create(Character creator = null)
		{
			Item item = (Item)Activator.CreateInstance(makes.GetType());
			item.createdDate = Game.Instance.Now;
			item.origin = "unknown";

			if (creator != null)
			{
				item.creator = creator.FullName;
				Town daTown = creator.currentLocation.GetTownAtLocation();
				if (daTown != null)
					item.origin = daTown.name;
			}

			return item;
		}

		public string RecipeUsageFormatted(Inventory targetInventory)
		{
			// The result line always reads Makes 1 followed by the template's name.
			return string.Format("{0}\n" + Tag.Highlight("Requires {1}\n") + Tag.Highlight("Makes 1 {2}\n"), name, requiresFormatted(targetInventory), makes.GetName());
		}

		/// <summary>
		/// Lists required amounts with raw type names, e.g. "2 Foodstuff, 1 MeatBear", wrapping
		/// each missing one in Tag.Bad; alternatives are not listed.
		/// </summary>
		private string requiresFormatted(Inventory targetInventory)
		{
			string reqFormatted = "";
			foreach (KeyValuePair<Type, int> req in requiredIngredients)
			{
				string oneReqFormatted = "";
				if (reqFormatted.Length > 0)
					reqFormatted += ", ";
				oneReqFormatted = oneReqFormatted + req.Value.ToString() + " " + req.Key.Name;
				if (!HasIngredient(req, targetInventory))
					reqFormatted += Tag.Bad(oneReqFormatted);
				else
					reqFormatted += oneReqFormatted;
			}
			return reqFormatted;
		}

		public Recipe Deserialize(string id)
		{
			return Food.GetByID(id);
		}

		public string GetID()
		{
			return name;
		}

		/// <summary>
		/// The copy gets its own cloned makes and a fresh requiredIngredients list;
		/// oneOfTheseIngredients and other references stay shared with the original.
		/// </summary>
		public object Clone()
		{
			Recipe clone = (Recipe)MemberwiseClone();
			clone.makes = clone.makes.Clone();
			clone.requiredIngredients = new List<KeyValuePair<Type, int>>();
			foreach (KeyValuePair<Type,int> ing in requiredIngredients)
			{
				clone.requiredIngredients.Add(new KeyValuePair<Type, int>(ing.Key, ing.Value));
			}
			return clone;
		}

		/// <summary>
		/// Returns the id already recorded for this object, so a recipe referenced twice is written
		/// once; otherwise saves a new row.
		/// </summary>
		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			return dataRow.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
		}

		public class DataRow : BaseDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				// Returns a plain Recipe with no fields filled.
				return new Recipe();
			}
		}
	}
}
