/*
 * Describes a sympathy reply in terms of the reaction it answers; only base reaction fields are
 * saved.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellSympathy : Reaction
	{
		public override string GetDescription()
		{
			// reactionTo must be set, or this throws; e.g. answering a ReactionTellSecret gives
			// "Sympathize about Tell Secret".
			return string.Format( "Sympathize about {0}", reactionTo.GetDescription() );
		}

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
				rowType = typeof( ReactionTellSympathy.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellSympathy();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
