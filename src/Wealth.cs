using Defiance.SaveSystem;

namespace Archmage
{
	/// <summary>
	/// Moves the wealth level one step at a time toward the income level, after enough hours away
	/// from it.
	/// </summary>
	public class Wealth : ISaveable
	{
		public WealthLevel Level { get { return level; } }
		
	    [Design]
	    private int wealthChangeInterval = WorldDate.hoursPerMonth * 3;
	    
		private WealthLevel level;
		private int hoursAtLevel;

		public void ProcessTime(int hours, WealthLevel incomeLevel)
		{
			// Hours stop counting while the level matches income. They are reset by SetLevel and
			// after each step, so hours gathered earlier carry over otherwise.
			if (level == incomeLevel) return;
			hoursAtLevel += hours;
			if (hoursAtLevel >= wealthChangeInterval)
			{
				// hoursAtLevel is reset after a step, so the next step waits another full interval.
				UpdateLevel(incomeLevel);
				hoursAtLevel = 0;
			}
		}

		public void SetLevel(WealthLevel level)
		{
			this.level = level;
			hoursAtLevel = 0;
		}

		private void UpdateLevel(WealthLevel incomeLevel)
		{
			if (level > incomeLevel)
			{
				level--;
			}
			else if (level < incomeLevel)
			{
				level++;
			}
		}

		public virtual ulong CreateDataRow()
		{
			// Objects already saved this pass return their existing row id, so shared references
			// save only once.
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new DataRow();
			GameSaveSystem.SaveRow(row, this);
			
			row.level = level;
			row.hoursAtLevel = hoursAtLevel;

			return row.id;
		}

		public class DataRow : BaseDataRow
		{
			public WealthLevel level;
			public int hoursAtLevel;
			
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(Wealth.DataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Wealth instance = new Wealth() 
				{
					level = level,
					hoursAtLevel = hoursAtLevel
				};
				return instance;
			}
		}
	}
}
