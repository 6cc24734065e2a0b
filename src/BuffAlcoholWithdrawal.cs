/*
 * Models alcohol withdrawal: it lowers the target's wellbeing by 10 and Persuasion by 3 until
 * enough process cycles pass without blood alcohol. Each cycle, ProcessInternal resets or advances
 * dryDays. IsExpired ends the buff at Constants.WithdrawalDays, zeroing the addiction stat, and
 * ExpireInternal returns the wellbeing. dryDays is saved through its own DataRow.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class BuffAlcoholWithdrawal : Buff
	{
		public int dryDays = 0;
		
		protected override void Init()
		{
			name = "Alcohol Withdrawal";
			icon = "withdrawal";
			durationType = DurationType.None;
			buffType = BuffType.AlcoholWithdrawal;

			strength = -10;
			dryDays = 0;
			AddSkill(Stat.Persuasion, -3);
		}

		[ForSerializationOnly] private BuffAlcoholWithdrawal() { }

		/// <summary>
		/// Wellbeing is lowered once here and restored in ExpireInternal using the same strength.
		/// </summary>
		public BuffAlcoholWithdrawal(Character _target, string _source = "")
		{
			Init();
			target = _target;
			source = _source;
			target.Wellbeing += strength;
		}

		protected override void ProcessInternal()
		{
			if (target.GetTotalStatValue(Stat.BloodAlcohol) > 0)
				dryDays = 0;
			else
				dryDays++;

			base.ProcessInternal();
		}

		/// <summary>
		/// Replaces the base checks, so cancellation and Expire don't make it report expired; each
		/// true result also resets the addiction stat.
		/// </summary>
		public override bool IsExpired()
		{
			if (dryDays >= Constants.WithdrawalDays)
			{
				target.GetStats().SetStat(Stat.AddictionAlcohol, 0);
				return true;
			}
			return false;
		}

		protected override void ExpireInternal()
		{
			target.Wellbeing += -strength;
		}

		public override string GetTitle()
		{
			return name;
		}

		public override string GetAdditionalDescription()
		{
			return $"\nFrom Alcohol{source}.\n{Tag.Bad(strength)} to wellbeing until you drink alcohol.\nCan be permanently removed by keeping blood alcohol at 0 for {Constants.WithdrawalDays - dryDays} days.";
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
			DataRow row = new DataRow();
			
			GameSaveSystem.SaveRow(row, this);
			row.SetBaseBuffRow(this);

			row.dryDays = this.dryDays;

			return row.id;
		}

		public class DataRow : Buff.BuffDataRow
		{
			public int dryDays;
			
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				BuffAlcoholWithdrawal newBuff = new BuffAlcoholWithdrawal();
				SetBaseBuff(newBuff);
				newBuff.dryDays = dryDays;
				return newBuff;
			}
		}
	}
}
