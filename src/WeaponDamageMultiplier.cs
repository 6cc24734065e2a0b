/*
 * Holds a chance and a damage multiplier for weapon attacks and formats them as text. It saves
 * them through its nested DataRow, whose Extract reloads them.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class WeaponDamageMultiplier : SpellModification
	{
		public float chance;
		public float multiplier;

		/// <summary>
		/// Used by Extract, which then sets the fields through an object initializer.
		/// </summary>
		private WeaponDamageMultiplier() { }
		public WeaponDamageMultiplier(SpellModificationType type, float chance, float multiplier)
		{
			this.type = type;
			this.chance = chance;
			this.multiplier = multiplier;
		}

		public string GetDescription()
		{
			// For example, chance 25 and multiplier 2 give "25% chance to deal 2x damage on weapon
			// attacks".
			return $"{chance}% chance to deal {multiplier}x damage on weapon attacks";
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			// The derived row is saved, so loading comes back through this class's Extract and not
			// the base one.
			DataRow dataRow = new DataRow();

			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.chance = chance;
			dataRow.multiplier = multiplier;
			return dataRow.id;
		}

		public class DataRow : SpellModificationDataRow
		{
			public float chance;
			public float multiplier;

			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				return new WeaponDamageMultiplier() { chance = chance, multiplier = multiplier };
			}
		}
	}
}
