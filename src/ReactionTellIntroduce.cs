/*
 * Saves and restores an introduction reaction whose description is the fixed text "Introduce";
 * Extract rebuilds a bare instance from the saved base reaction fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellIntroduce : Reaction
	{
		public override string GetDescription()
		{
			return string.Format( "Introduce" );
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
				// typeof(...).ToString() on this nested type yields
				// "Archmage.ReactionTellIntroduce+DataRow".
				rowType = typeof( ReactionTellIntroduce.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellIntroduce();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
