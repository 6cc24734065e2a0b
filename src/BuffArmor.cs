/*
 * Represents armor against one damage type as a permanent, iconless buff, keeping its priority and
 * its initial strength next to the current strength. ArmorDataRow saves the damage type and
 * priority alongside the base fields.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class BuffArmor : Buff
	{
		public DamageType armorType;
		public int originalStrength;
		public int priority;

		/// <summary>
		/// Used by ArmorDataRow.Extract; it skips Init, so durationType and maxInstances come only
		/// from the saved row.
		/// </summary>
		public BuffArmor() { }

		public BuffArmor(DamageType armorType, int strength, int priorty)
		{
			Init();
			this.armorType = armorType;
			this.strength = strength;
			originalStrength = strength;
			priority = priorty;

			name = "BuffArmor";
			buffType = BuffType.Armor;
			showIcon = false;
		}

		protected override void Init()
		{
			durationType = DurationType.None;
			maxInstances = 0;
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			ArmorDataRow row = new ArmorDataRow();
			
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseBuffRow(this);
			row.defenseType = armorType;
			row.Priority = priority;

			return row.id;
		}

		public class ArmorDataRow : BuffDataRow
		{
			public DamageType defenseType;
			public int Priority;
			public ArmorDataRow()
			{
				id = GameSaveSystem.GetNextId();
			}

			public override ISaveable Extract()
			{
				BuffArmor newBuff = new BuffArmor();
				newBuff.armorType = defenseType;
				newBuff.priority = Priority;
				newBuff.showIcon = false;
				SetBaseBuff(newBuff);


				return newBuff;
			}
		}
	}
}
