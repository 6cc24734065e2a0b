/*
 * Wraps a creature as an item whose name, icon, value and prestige come from the creature. Only
 * the creature's creatureId is saved. Extract builds an empty item and registers an OnAfterLoading
 * callback that looks the creature up by that id and fills in the item, so those fields are empty
 * until loading finishes.
 */
using Archmage.Creatures;
using Defiance.SaveSystem;

namespace Archmage
{
	public class ItemCreature : Item
	{
		public Creature creature;

		public ItemCreature()
		{
		}

		public ItemCreature(Creature creature)
		{
			SetCreature(creature);

			id = Game.Instance.GetNextId().ToString();
		}

		private void SetCreature(Creature creature)
		{
			this.creature = creature;
			name = creature.name;
			icon = creature.GetIcon();
			baseValue = creature.GetGoldValue();
			genericTerm = "creature";
			// Prestige is the creature's mounted Prestige adjustment, with the float truncated to
			// an int.
			prestige = (int)creature.mountedBuffManager.GetStatAdjustment(Stat.Prestige);
		}

        public override ulong CreateDataRow()
        {
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];

			DataRow data = new DataRow();
			GameSaveSystem.SaveRow(data, this);
			data.SetBaseItemRow(this);
			// Reads creature directly, so a null creature cannot be saved here.
			data.creatureId = creature.creatureId;
			return data.id;
		}

		public class DataRow : Item.ItemDataRow
        {
			public int creatureId;
			public DataRow() : base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				ItemCreature loadedCreature = new ItemCreature();
				SetBaseItem(loadedCreature);

				// Deferred to after loading, so the lookup runs once all rows are loaded; every
				// extracted row adds its own callback.
				GameSaveSystem.OnAfterLoading += () => {
					Creature specificFoe = Creatures.Creatures.GetCreatureById(creatureId);
					loadedCreature.SetCreature(specificFoe);
				};
				return loadedCreature;
			}
		}
	}
}
