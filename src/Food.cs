/*
 * Base class for edible items. It holds nourishment, wellbeing, freshness settings and an optional
 * buff, decides expiry and builds the tooltip text. On use it passes itself to Game.Instance.Eat
 * and applies its buff to the player. It also keeps a lazily built static cache of all recipes and
 * a factory from the Type enum to concrete food classes. Saving takes two load steps:
 * CreateDataRow copies the value fields into a FoodDataRow and saves the buff as its own row by
 * id, then Extract restores the fields and FillReference restores the buff reference.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using QFSW.QC;
using Defiance;
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage {
	public class Food : Item
	{
		/// <summary>
		/// These design fields are read from the item template in
		/// TempOverrideItemValuesWithDataDirectly and mirrored one to one in FoodDataRow.
		/// </summary>
		[DesignAttribute] public int nourishment;
		[DesignAttribute] public int wellbeing;
		[DesignAttribute] public int remainsFreshHours;
		[DesignAttribute] public bool everFresh;
		[DesignAttribute] public int foodAddiction;
        [DesignAttribute] public bool signature;
        /// <summary>
        /// The buff is never read from the template. It is set in code, as FoodBearSausage.Init
        /// does, and saved separately as a row id.
        /// </summary>
        [DesignUnsupported] public Buff buff;

		/// <summary>
		/// Stays null until AllRecipes first runs, and GetByID reads it directly.
		/// </summary>
		private static List<Recipe> allRecipes;

		public override void TempOverrideItemValuesWithDataDirectly()
		{
			base.TempOverrideItemValuesWithDataDirectly();
			// When there is no template or its id is null, this block is skipped and the
			// constructor values stay. Otherwise each field is replaced, with 0 or false passed as
			// the default.
			if (newItemTemplate?.id != null)
			{
				nourishment = newItemTemplate.GetInstanceValueOrDefault<int>(nameof(nourishment), 0, ownerContext);
				wellbeing = newItemTemplate.GetInstanceValueOrDefault<int>(nameof(wellbeing), 0, ownerContext);
				remainsFreshHours = newItemTemplate.GetInstanceValueOrDefault<int>(nameof(remainsFreshHours), 0, ownerContext);
				everFresh = newItemTemplate.GetInstanceValueOrDefault<bool>(nameof(everFresh), false, ownerContext);
				foodAddiction = newItemTemplate.GetInstanceValueOrDefault<int>(nameof(foodAddiction), 0, ownerContext);
                signature = newItemTemplate.GetInstanceValueOrDefault<bool>(nameof(signature), false, ownerContext);
			}
        }

        public override string ToString()
        {
			return GetName ();
        }

		public override bool IsExpired()
		{
			// Ever-fresh food is never expired, whatever its age; other food defers to Item's
			// check.
			if (everFresh) {
				return false;
			}
			return base.IsExpired ();
		}

		/// <summary>
		/// Nothing checks signature first, so calling this twice adds the bonuses twice. Example:
		/// nourishment 30 and quality 50 become 40 and 60 after one call, and 50 and 70 after two.
		/// </summary>
		public void MakeSignature() {
			signature = true;
			quality += 10;
			nourishment += 10;
			wellbeing += utility.RandomRange(1, 2);
		}

		protected override void RefreshDescriptionState()
		{
			string status = "";
			string rotstatus = "";
			// Rotten food gets only the Rotten status; the rot countdown is built only in the else
			// branch.
			if (IsExpired()) {
				status = Tag.Bad ("Rotten");
			} else {
				// The rot time is createdDate plus lifetimeHours. The hours left until then,
				// measured from Game.Instance.Now, feed the countdown label.
				WorldDate rot = new WorldDate (createdDate);
				rot.AddHours (lifetimeHours);
				float rotHours = (rot - Game.Instance.Now).InPartialHours;
				rotstatus = string.Format ("Rots in {0}", TimeUIText.GetAgeInLargestTimeUnit (rotHours, false, false, false));
				status = "Fresh";
			}
            var stats = new System.Text.StringBuilder();
            stats.Append(signature ? Tag.Highlight("Signature Dish\n") : "");
			// Hunger is shown negated: a nourishment of 30 is passed to GoodBadNumberReverse as
			// -30.
			stats.Append(string.Format("{0} Hunger\n{1} Wellbeing", Tag.GoodBadNumberReverse (nourishment * -1, false), Tag.GoodBadNumber (wellbeing, false, false), status));
			if (buff != null){
				// The blue buff description line is appended only when a buff is set.
				stats.Append(string.Format("\n{0}", Tag.Color(Tag.Colors.Blue, BuffUIText.GetFullBuffDescription(buff))));
			}
			stats.Append("\n\n" + status);
			// rotstatus stays empty for rotten food, so this line is added only for fresh items.
			if (rotstatus.IsContent ()) {
				stats.Append("\n" + Tag.Field (rotstatus));
			}
			itemSpecificText = stats.ToString();

            var statsBrief = new System.Text.StringBuilder();
			// This is the one-line form of the same stats, stored in itemSpecificBriefText, with
			// status at the end instead of on its own line.
			statsBrief.Append(signature ? Tag.Rarity("Signature Dish! ", Rarity.Rare) : "");
			statsBrief.Append(string.Format("{0} Hunger, {1} Wellbeing, {2}", Tag.GoodBadNumberReverse (nourishment * -1, false), Tag.GoodBadNumber (wellbeing, false, false), status));
			itemSpecificBriefText = statsBrief.ToString();
		}

		protected override int GetGoldValueAdditional()
		{
			return 0;
		}


        /// <summary>
        /// Lets a Food be passed wherever an ItemOrService is expected. Its name and gold value
        /// fill the entry under the BUY_FOOD key, and the food itself rides along as payload.
        /// </summary>
        public static implicit operator ItemOrService(Food f) {
            return new ItemOrService(f.GetName (), 
                                     "BUY_FOOD",
                                     f.GetGoldValue (),
                                     0,
                                     0,
                                     false) { payload = f };
        }

        public override string UseDescription()
		{
			return "Eat";
		}
		protected override void UseInternal(System.Random random = null)
		{
			// The item is marked broken before Eat is called. Then its buff, if any, gets this
			// food as its source and is added to the player.
			broken = true;
			Game.Instance.Eat (this);
			if (buff != null) {
				buff.source = this;
				Game.Instance.player.AddBuff (buff, false);
			}
		}
		protected override bool CanUseNow()
		{
			return Game.Instance.player.CanEat (this);
		}
		protected override void UponUnableToUse()
		{
			Game.Instance.Notice ("You aren't hungry right now.", true);
		}

		public override System.Collections.Generic.List<Item> GrindsInto()
		{
			// Grinding yields baseFoodstuffs Foodstuff entries; CommonRations, with baseFoodstuffs
			// 1, grinds into one.
			List<Item> inventory = new List<Item> ();
			inventory.AddMany (new Foodstuff(), baseFoodstuffs);
			return inventory;
		}

        public static List<Recipe> AllRecipes() {
            // Built once, on the first call, by concatenating the four tiers in order: basic,
            // average, good, great. Later calls reuse the same cached list.
            if (allRecipes == null) {
            	allRecipes = new List<Recipe>();
				allRecipes.AddRange (BasicRecipes ());
				allRecipes.AddRange (AverageRecipes ());
				allRecipes.AddRange (GoodRecipes ());
				allRecipes.AddRange (GreatRecipes ());
            }
            // Callers receive allRecipes.Clone(), not the cached field itself.
            return allRecipes.Clone ();
        }
        public static Recipe GetByID(string name) {
            // Matches on each recipe's name field and returns the first hit. It returns null when
            // nothing matches, or when AllRecipes has never been called, because allRecipes is
            // then null.
            return allRecipes?.Where (x => x.name == name).FirstOrDefault ();
        }
		public static List<Recipe> BasicRecipes()
		{
			return new List<Recipe>(){
				new RecipePorridge(),
				new RecipeCookedGrain(),
				new RecipeFlatBread(),
				new RecipeFriedFish(),
				new RecipeVegetableStew(),
                new RecipeFriedEggs(),
                new RecipePottageSurprise(),
                new RecipeGameStew(),
			};
		}
		public static List<Recipe> AverageRecipes()
		{
			return new List<Recipe>(){
				new RecipeSteamRice(),
				new RecipeRoastedRootVegetables(),
				new RecipeHorseBread(),
				new RecipeRyeBread(),
				new RecipeMuttonMash(),
				new RecipePotPie(),
				new RecipeLongNoodles(),
				new RecipeRotisserieChicken(),
				new RecipeGlazedRootVegetables(),
				new RecipeFriedRice(),
				new RecipeDeepFriedAgave(),
				new RecipeDriedFish(),
				new RecipeSpicyVegetableStew(),
				new RecipeSnowSalad(),
				new RecipeBearStew(),
				new RecipeFriedNoodles(),
				new RecipePigeonPie(),
				new RecipeFritta(),
				new RecipeYellowSeedBread(),
				new RecipeDeepFriedElkBalls(),
				new RecipeSeafoodSouffle(),
				new RecipeGreenStirfry(),
				new RecipeCrispyChicken(),
				new RecipeDriedFruit(),
				new RecipeBeefJerky(),
				new RecipeLynxJerky(),
				new RecipeNutCookie(),
				new RecipeRootCrisps()
			};
		}
		public static List<Recipe> GoodRecipes()
		{
			return new List<Recipe>(){
				new RecipeStoneBread(),
				new RecipeLegofLamb(),
				new RecipeRackofRibs(),
				new RecipeScorpionSurprise(),
				new RecipeBearSausage(),
				new RecipeLynxSteak(),
				new RecipeDumplingSoup(),
				new RecipeSmokedVenison(),
				new RecipeCrockJerky(),
				new RecipeCheeseMild(),
				new RecipeCheeseSoft(),
				new RecipeCheeseCrimson(),
				new RecipeCheeseToastedNut(),
				new RecipeStickyBun(),
				new RecipeChocolate()
			};
		}
		public static List<Recipe> GreatRecipes()
		{
			return new List<Recipe>(){
				new RecipeSquareNoodles(),
				new RecipeSpicyBeef(),
				new RecipeRedStirfry(),
				new RecipeRoastElk(),
				new RecipeYellowNoodleSoup(),
				new RecipeVenisonSausage(),
				new RecipeGarlicPepperSteak(),
				new RecipeGlazedYakka(),
				new RecipeCheeseStone(),
				new RecipeCheeseSharp(),
				new RecipeFruitPie(),
				new RecipeCheeseSmoked(),
				new RecipeEmpireCake()
			};
		}

		// ___ Serialization ___

		/// <summary>
		/// Creates a specific Food item to match an enum. Used with serialization.
		/// </summary>
		public static Food Create(Type type) {
			// Any value with no case, such as an integer cast outside the enum's range, falls
			// through to the null return below.
			switch (type) {
				case Food.Type.FoodJijiFruitPie: return new FoodJijiFruitPie ();
				case Food.Type.FoodBearStew: return new FoodBearStew ();
				case Food.Type.FoodBeef: return new FoodBeef ();
				case Food.Type.FoodFritta: return new FoodFritta ();
				case Food.Type.FoodSquareNoodles: return new FoodSquareNoodles ();
				case Food.Type.FoodFlatbread: return new FoodFlatbread ();
				case Food.Type.FoodGlazedRootVegetables: return new FoodGlazedRootVegetables ();
				case Food.Type.FoodNut: return new FoodNut ();
				case Food.Type.FoodYellowSeedBread: return new FoodYellowSeedBread ();
				case Food.Type.FoodGreenStirfy: return new FoodGreenStirfy ();
				case Food.Type.FoodSpicyBeef: return new FoodSpicyBeef ();
				case Food.Type.FoodSteamRice: return new FoodSteamRice ();
				case Food.Type.FoodRoastedRootVegetables: return new FoodRoastedRootVegetables ();
				case Food.Type.FoodSpicyVegetableStew: return new FoodSpicyVegetableStew ();
				case Food.Type.FoodBeefJerky: return new FoodBeefJerky ();
				case Food.Type.FoodDeepFriedElkBalls: return new FoodDeepFriedElkBalls ();
				case Food.Type.FoodRoastElk: return new FoodRoastElk ();
				case Food.Type.FoodVegetableStew: return new FoodVegetableStew ();
				case Food.Type.FoodStickyBun: return new FoodStickyBun ();
				case Food.Type.FoodCrockJerky: return new FoodCrockJerky ();
				case Food.Type.FoodPotPie: return new FoodPotPie ();
				case Food.Type.FoodCheeseSoft: return new FoodCheeseSoft ();
				case Food.Type.FoodDriedFruit: return new FoodDriedFruit ();
				case Food.Type.FoodStoneBread: return new FoodStoneBread ();
				case Food.Type.FoodRotisserieChicken: return new FoodRotisserieChicken ();
				case Food.Type.FoodCheeseSharp: return new FoodCheeseSharp ();
				case Food.Type.Foodstuff: return new Foodstuff ();
				case Food.Type.FoodGlazedYakka: return new FoodGlazedYakka ();
				case Food.Type.FoodCrispyChicken: return new FoodCrispyChicken ();
				case Food.Type.FoodRyeBread: return new FoodRyeBread ();
				case Food.Type.FoodSeafoodSouffle: return new FoodSeafoodSouffle ();
				case Food.Type.Fish: return new Fish ();
				case Food.Type.FoodLynxSteak: return new FoodLynxSteak ();
				case Food.Type.FoodPigeonPie: return new FoodPigeonPie ();
				case Food.Type.FoodRootCrisps: return new FoodRootCrisps ();
				case Food.Type.FoodNutCookie: return new FoodNutCookie ();
				case Food.Type.FoodDriedFish: return new FoodDriedFish ();
				case Food.Type.FoodFriedEggs: return new FoodFriedEggs ();
				case Food.Type.FoodRedStirfry: return new FoodRedStirfry ();
				case Food.Type.FoodFriedNoodles: return new FoodFriedNoodles ();
				case Food.Type.FoodCheeseCrimson: return new FoodCheeseCrimson ();
				case Food.Type.FoodChocolate: return new FoodChocolate ();
				case Food.Type.FoodCrispyBacon: return new FoodCrispyBacon ();
				case Food.Type.FoodSnowSalad: return new FoodSnowSalad ();
				case Food.Type.FoodPorridge: return new FoodPorridge ();
				case Food.Type.FoodFriedRice: return new FoodFriedRice ();
				case Food.Type.FoodScorpionSurprise: return new FoodScorpionSurprise ();
				case Food.Type.FoodHorsebread: return new FoodHorsebread ();
				case Food.Type.FoodEmpireCake: return new FoodEmpireCake ();
				case Food.Type.FoodYellowNoodleSoup: return new FoodYellowNoodleSoup ();
				case Food.Type.FoodCookedGrains: return new FoodCookedGrains ();
				case Food.Type.FoodMuttonMash: return new FoodMuttonMash ();
				case Food.Type.FoodRackofRibs: return new FoodRackofRibs ();
				case Food.Type.FoodGarlicPepperSteak: return new FoodGarlicPepperSteak ();
				case Food.Type.FoodDumplingSoup: return new FoodDumplingSoup ();
				case Food.Type.FoodVenisonSausage: return new FoodVenisonSausage ();
				case Food.Type.FoodBreastmilk: return new FoodBreastmilk ();
				case Food.Type.FoodLynxJerky: return new FoodLynxJerky ();
				case Food.Type.FoodDeepFriedAgave: return new FoodDeepFriedAgave ();
				case Food.Type.FoodCheeseSmoked: return new FoodCheeseSmoked ();
				case Food.Type.FoodLegofLamb: return new FoodLegofLamb ();
				case Food.Type.FoodFriedFish: return new FoodFriedFish ();
				case Food.Type.FoodCheeseStone: return new FoodCheeseStone ();
				case Food.Type.Food: return new Food ();
				case Food.Type.FoodCheeseToastedNut: return new FoodCheeseToastedNut ();
				case Food.Type.FoodBearSausage: return new FoodBearSausage ();
				case Food.Type.FoodCheeseMild: return new FoodCheeseMild ();
				case Food.Type.FoodLongNoodles: return new FoodLongNoodles ();
				case Food.Type.FoodSmokedVenison: return new FoodSmokedVenison ();
				case Food.Type.FoodGameStew: return new FoodGameStew ();
				case Food.Type.FoodPottageSurprise: return new FoodPottageSurprise ();

			}
			return null;
		}
        /// <summary>
        /// Follows the same save pattern as the subclasses. It reuses an id from visitedObjects;
        /// otherwise it registers a new FoodDataRow and then copies this item's fields into it.
        /// </summary>
        public override ulong CreateDataRow() {
            if (GameSaveSystem.visitedObjects.ContainsKey (this)) {
                return GameSaveSystem.visitedObjects [this];
            }
            var row = new FoodDataRow ();
            GameSaveSystem.SaveRow (row, this);
            row.SetBaseItemRow (this);

            return row.id;
        }
		/// <summary>
		/// Restores the buff, which SetBaseItem leaves untouched, by looking up the saved buffId
		/// through GetById. SetBaseItemRow stores 0 there when the food had no buff.
		/// </summary>
		public override void FillReference(BaseDataRow row) {
			base.FillReference (row);
			var r = row as FoodDataRow;
			buff = GameSaveSystem.GetById (r.buffId) as Buff;
        }

		/// <summary>
		/// A flat copy of Food's value fields, plus buffId, which holds the row id of the saved
		/// buff.
		/// </summary>
		public class FoodDataRow : ItemDataRow {
			public int nourishment;
			public int wellbeing;
			public int remainsFreshHours;
			public bool everFresh;
			public int foodAddiction;
            public bool signature;
            public ulong buffId;
			public FoodDataRow()
			{
				id = GameSaveSystem.GetNextId ();
				rowType = typeof(FoodDataRow).ToString();
			}
            /// <summary>
            /// Builds a plain Food. The subclass rows shown override Extract to construct their own
            /// class before calling SetBaseItem.
            /// </summary>
            public override ISaveable Extract()
            {
                var item = new Food();
                SetBaseItem(item);

                return item;
            }
            protected override void SetBaseItem(Item item)
            {
                // Base item fields are restored first; then the six Food value fields are copied,
                // and the buff is left to FillReference.
                base.SetBaseItem(item);
                (item as Food).nourishment = nourishment;
                (item as Food).wellbeing = wellbeing;
				(item as Food).remainsFreshHours = remainsFreshHours;
				(item as Food).everFresh = everFresh;
				(item as Food).foodAddiction = foodAddiction;
                (item as Food).signature = signature;
            }
            public override void SetBaseItemRow(Item item)
            {
                base.SetBaseItemRow(item);
                var i = item as Food;
                nourishment = i.nourishment;
                wellbeing = i.wellbeing;
				remainsFreshHours = i.remainsFreshHours;
				everFresh = i.everFresh;
				foodAddiction = i.foodAddiction;
                signature = i.signature;
                // Saving the food also saves its buff through the buff's own CreateDataRow; 0
                // stands for no buff.
                buffId = i.buff?.CreateDataRow() ?? 0;
            }
        }
		/// <summary>
		/// Members take implicit values by position, so FoodJijiFruitPie is 0. Inserting or
		/// reordering members shifts the numbers of every member after the change.
		/// </summary>
		public enum Type {
			FoodJijiFruitPie,
			FoodBearStew,
			FoodBeef,
			FoodFritta,
			FoodSquareNoodles,
			FoodFlatbread,
			FoodGlazedRootVegetables,
			FoodNut,
			FoodYellowSeedBread,
			FoodGreenStirfy,
			FoodSpicyBeef,
			FoodSteamRice,
			FoodRoastedRootVegetables,
			FoodSpicyVegetableStew,
			FoodBeefJerky,
			FoodDeepFriedElkBalls,
			FoodRoastElk,
			FoodVegetableStew,
			FoodStickyBun,
			FoodCrockJerky,
			FoodPotPie,
			FoodCheeseSoft,
			FoodDriedFruit,
			FoodStoneBread,
			FoodRotisserieChicken,
			FoodCheeseSharp,
			Foodstuff,
			FoodGlazedYakka,
			FoodCrispyChicken,
			FoodRyeBread,
			FoodSeafoodSouffle,
			Fish,
			FoodLynxSteak,
			FoodPigeonPie,
			FoodRootCrisps,
			FoodNutCookie,
			FoodDriedFish,
			FoodFriedEggs,
			FoodRedStirfry,
			FoodFriedNoodles,
			FoodCheeseCrimson,
			FoodChocolate,
			FoodCrispyBacon,
			FoodSnowSalad,
			FoodPorridge,
			FoodFriedRice,
			FoodScorpionSurprise,
			FoodHorsebread,
			FoodEmpireCake,
			FoodYellowNoodleSoup,
			FoodCookedGrains,
			FoodMuttonMash,
			FoodRackofRibs,
			FoodGarlicPepperSteak,
			FoodDumplingSoup,
			FoodVenisonSausage,
			FoodBreastmilk,
			FoodLynxJerky,
            FoodDeepFriedAgave,
			FoodCheeseSmoked,
			FoodLegofLamb,
			FoodFriedFish,
			FoodCheeseStone,
			Food,
			FoodCheeseToastedNut,
			FoodBearSausage,
			FoodCheeseMild,
			FoodLongNoodles,
			FoodSmokedVenison,
			FoodGameStew,
			FoodPottageSurprise
		}
	}
}
