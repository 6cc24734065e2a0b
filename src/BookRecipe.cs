/*
 * A cookbook that teaches one recipe picked from all food recipes. The recipe sets the book's
 * rarity, value and study time and supplies the title words. Finishing the book makes the player
 * learn the recipe before the common read handling runs. The recipe is saved by id and restored in
 * FillReference.
 */
using System;
using System.Collections.Generic;
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class BookRecipe : Book
	{
		public Recipe recipe;

		protected override void FillBookDetailsInternal()
		{
			List<Recipe> recipeList = Food.AllRecipes();
			this.recipe = utility.ChooseOne<Recipe>(recipeList);
			this.rarity = this.recipe.rarity;
			// Value grows with the square of difficulty: difficulty 20 gives 20 * 10 = 200.
			float value = this.recipe.difficulty * (this.recipe.difficulty / 2f);
			this.baseValue = (int)value;

			// Study time is drawn between difficulty / 4 and difficulty / 3 using integer
			// division. The lower bound is at least 2, and the upper bound is raised to a + 1 if
			// it falls below. Difficulty 24 gives 6 and 8, difficulty 6 gives 2 and 2, and
			// difficulty 4 gives a = 2 with b = 1 raised to 3.
			int a = this.recipe.difficulty / 4;
			if (a < 2)
			{
				a = 2;
			}
			int b = this.recipe.difficulty / 3;
			if (b < a)
			{
				b = a + 1;
			}
			this.totalStudyTime = utility.RandomRange(a, b);
		}

		public override string GenerateTitle()
		{
			//generate book title
			List<string> t1 = new List<string>();
			List<string> t2 = new List<string>();
			t1.Add("Intro to");
			t1.Add("Ravenous Company is Coming:");
			t1.Add("Joy in");
			t1.Add("Celebrate");
			t1.Add("Essence of");
			t1.Add("Essentials of");
			t1.Add("Cooking in the Dark with");
			t1.Add("Experiments in");
			t1.Add("In Love with");
			t1.Add("Cooking with");
            t1.Add("Stovecraft:");
            t1.Add("Excellence in");
            t1.Add("Taste of");
            Recipe r = this.recipe;
			t2.AddRange(r.ListOfIngredients());
			t2.Add(r.name);
			// Ingredient entries named "Foodstuff" are dropped from the candidates.
			t2.RemoveAll(x => x == "Foodstuff");
			string name = string.Format("{0} {1}", utility.ChooseOne(t1), utility.ChooseOne(t2));
			// When utility.d100() returns 100, the generated title is replaced by a fixed one.
			if (utility.d100() == 100)
			{
				name = "How to Cook for Forty Humans";
			}
			return name;
		}

		public override string GetTypeDescription()
		{
			return this.recipe.name + " Recipe requires " + Tag.Skill(this.recipe.skill.ToSpacedString(' '), true) + " " + Tag.Skill(this.recipe.difficulty.ToString(), false);
		}

		public override string GetFeatureDescription()
		{
			return string.Format("Learned Recipe {0}", this.recipe.name);
		}
        public override string TypeAsText() => "Recipe";
        public override void FinishBook(bool showEventCard = true)
		{
			// The recipe is learned before base.FinishBook marks the book read.
			Game.Instance.player.LearnRecipe(this.recipe);
			base.FinishBook(showEventCard: showEventCard);
		}

        public override ulong CreateDataRow()
        {
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) { return GameSaveSystem.visitedObjects[this]; }
            BookRecipe.DataRow row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetBaseItemRow(this);
            row.recipeId = recipe != null ? recipe.CreateDataRow() : 0;
            return row.id;
        }

        public override void FillReference(BaseDataRow row)
        {
            base.FillReference(row);
            BookRecipe.DataRow data = row as BookRecipe.DataRow;
            this.recipe = GameSaveSystem.GetById(data.recipeId) as Recipe;
        }

        [global::System.Serializable]
        public class DataRow : Book.BookDataRow
        {
            public ulong recipeId = default;

            public DataRow()
            {
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(BookRecipe.DataRow).ToString();
            }

            public override ISaveable Extract()
            {
                BookRecipe obj = new BookRecipe();
                SetBaseItem(obj);
                return obj;
            }
        }
    }
}
