/*
 * Thanks the target: OnDo raises the speaker's wellbeing by 5 and records a Social "Thanked"
 * interaction on the target.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellThanks : Reaction
	{
		public override void OnDo()
		{
			base.OnDo();
			character.Wellbeing += 5;
			// 2 and 1 sit where ReactionTellJoke passes its wellbeing and relationship impacts;
			// the fifth argument is false here and true there.
			target.Interact( MemoryType.Social, "Thanked", character, 2, false, 1 );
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
				rowType = typeof( ReactionTellThanks.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellThanks();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
