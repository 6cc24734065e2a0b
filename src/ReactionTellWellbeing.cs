/*
 * Lets the speaker report their wellbeing; the description embeds the character's status, read
 * each time it is built, and only base reaction fields are saved.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellWellbeing : Reaction
	{
		public override string GetDescription()
		{
			return string.Format( "Tell Wellbeing ({0})", character.GetWellbeingStatus() );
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
				// Each new row draws a fresh id, and rowType holds
				// "Archmage.ReactionTellWellbeing+DataRow".
				id = GameSaveSystem.GetNextId();
				rowType = typeof( ReactionTellWellbeing.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellWellbeing();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
