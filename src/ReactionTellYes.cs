/*
 * Saves and restores a plain "yes" reply with no fields of its own; CreateDataRow returns the id
 * already recorded for this object or writes a new DataRow, and Extract rebuilds a bare instance.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellYes : Reaction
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
				rowType = typeof( ReactionTellYes.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellYes();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
