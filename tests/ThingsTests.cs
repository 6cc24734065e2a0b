// Things in play: items, shops and trade, cooking and food, creatures, skills and death, books and the Archopedia.
using System;
using System.Collections.Generic;
using System.Linq;
using Archmage.ItemSystem;
using Defiance;
using Xunit;

namespace Archmage.Tests
{
	public class ThingsTests
	{
		/// <summary> Each concrete item class of the game that takes its values from a template of its own name. </summary>
		private static IEnumerable<Type> TemplatedItemClasses() => typeof(Item).Assembly.GetTypes()
			.Where(t => typeof(Item).IsAssignableFrom(t) && t != typeof(Item) && !t.IsAbstract && !typeof(Equipment).IsAssignableFrom(t));

		[Fact]
		public void EveryItemClassHasItsTemplateNameStackIdAndPrice()
		{
			GameHarness.EnsureStartupData();
			var missing = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				return TemplatedItemClasses().Where(t => Items.TryGetNewItemTemplate(t.Name) == null).Select(t => t.Name).ToList();
			});
			Assert.Empty(missing);

			var items = GameHarness.Do(() =>
			{
				var game = Game.CreateTestGameInstance();
				game.world.startDate = new WorldDate(game.world.now);
				return new Item[] { new CommonRations(), new FoodPorridge(), new Foodstuff(), new Garlic(), new MeatBear(), new DrinkMead(),
					new BottleMead(), new Bandage(), new Rope(), new Wood(), new BookSkill() }.ToList();
			});
			Assert.Empty(GameHarness.Errors);
			Assert.All(items, i => Assert.DoesNotContain(i.GetName(), new[] { "NONE", "ERROR", null, "" }));
			// Items of different classes never share a stack.
			Assert.Equal(items.Count, items.Select(i => i.id).Distinct().Count());
			Assert.All(items.Where(i => i is not BookSkill), i => Assert.True(i.GetGoldValue() > 0, i.GetName()));
			Assert.All(items.OfType<Food>(), f => Assert.True(f.useOnClick && f.canConsume && f.nourishment > 0, f.GetName()));
			Assert.Equal(BookType.Skill, ((Book)items.Last()).type);
			// A bottle holds the drink an inn pours from it.
			Assert.Equal(typeof(DrinkMead), items.OfType<BottleMead>().Single().contains);
		}

		[Fact]
		public void EveryRecipeRecognisesItsIngredientsAndUsesThemUp()
		{
			GameHarness.EnsureStartupData();
			var results = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				var list = new List<(string recipe, bool before, bool after, string made)>();
				foreach (var recipe in Food.AllRecipes())
				{
					var inventory = new Inventory();
					foreach (var (type, count) in recipe.requiredIngredients ?? new List<KeyValuePair<Type, int>>())
						inventory.Add((Item)Activator.CreateInstance(type), count);
					if (recipe.oneOfTheseIngredients?.Count > 0)
						inventory.Add((Item)Activator.CreateInstance(recipe.oneOfTheseIngredients[0].Key), recipe.oneOfTheseIngredients[0].Value);
					bool before = recipe.HasIngredients(inventory);
					recipe.ConsumeIngredients(inventory);
					list.Add((recipe.name, before, recipe.HasIngredients(inventory), recipe.Create().GetName()));
				}
				return list;
			});
			Assert.Empty(GameHarness.Errors);
			Assert.All(results, r => Assert.True(r.before && !r.after, r.recipe));
			Assert.All(results, r => Assert.DoesNotContain(r.made, new[] { "NONE", "ERROR" }));
		}

		[Fact]
		public void ShopStockOfEveryWeaponTypeAndArmourPieceCanBeMade()
		{
			GameHarness.EnsureStartupData();
			var made = GameHarness.Do(() =>
			{
				Game.CreateTestGameInstance();
				var random = new Random(3);
				var list = new List<Equipment>();
				foreach (WeaponType type in Enum.GetValues(typeof(WeaponType)))
				{
					list.Add(Weapon.CreateBasicWeapon(type));
					list.Add(Weapon.CreateWeapon(random, type, 0, true, false));
				}
				foreach (var material in new[] { Material.Cloth, Material.Leather, Material.Plate })
					foreach (var slot in new[] { Slot.Head, Slot.Body, Slot.Feet })
					{
						list.Add(Armor.CreateBasicArmorRandom(random, material, slot));
						list.Add(Armor.CreateMasterworkArmorRandom(random, material, slot, 50));
					}
				list.Add((Equipment)Item.CreateGenericItem(ItemTag.Equipment));
				return list;
			});
			Assert.Empty(GameHarness.Errors);
			Assert.All(made, e => Assert.True(e.GetName().IsContent() && e.GetGoldValue() > 0, e.id));
		}
	}
}
