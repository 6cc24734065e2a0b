/*
 * Saves and restores a plain "no" reply with no fields or behavior of its own; CreateDataRow
 * reuses an id already recorded for this object, or writes a new DataRow of base reaction fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellNo : Reaction
	{
		public override ulong CreateDataRow()
		{
			if ( GameSaveSystem.visitedObjects.ContainsKey( this ) )
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new DataRow();
			GameSaveSystem.SaveRow( row, this );
			row.SetBaseReactionRow( this );
			return row.id;
		}

		public class DataRow : ReactionDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof( ReactionTellNo.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellNo();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
