/*
 * Offers cooking one recipe. A click checks the ingredients in the player's inventory, adds the
 * created item, and only then consumes the ingredients.
 */
using Defiance;

namespace Archmage
{
	public class MenuActionCook : MenuAction
	{
		private Recipe recipe;

		/// <summary>
		/// Computed on every read so the usage text matches the current inventory; assigned values
		/// go to the base field and are never returned here.
		/// </summary>
		public override string description {
			get {
				return recipe.RecipeUsageFormatted(Game.Instance.player.inventory);
			}
			set => base.description = value;
		}


		public MenuActionCook(Recipe recipe)
		{
			this.recipe = recipe;
			actionName = "Cook " + recipe.name;
			// Builds an item only to read its icon.
			iconName = recipe.Create().GetIcon() ?? "";
			autoCloseMenu = false;
			cost = 0;
		}

		public override void OnClick()
		{
			// Check ingredients...
			if (!recipe.HasIngredients(Game.Instance.player.inventory))
			{
				Game.Instance.Notice("You are missing some of the ingredients for this recipe");
				return;
			}
			Item item = recipe.Create();
			Game.Instance.player.inventory.Add(item, true);
			recipe.ConsumeIngredients(Game.Instance.player.inventory);
			Game.Instance.Notice(item.GetName().Capitalize() + " created in tower inventory.");
		}
	}
}
