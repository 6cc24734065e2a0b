/*
 * Saves and restores a reaction with no fields or behavior of its own; CreateDataRow reuses an id
 * already recorded in visitedObjects or writes a new DataRow, and Extract rebuilds a bare
 * instance.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellStopTopic : Reaction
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
				rowType = typeof( ReactionTellStopTopic.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellStopTopic();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
