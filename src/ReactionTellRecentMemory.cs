/*
 * Supplies a recent memory as story text through a "memory" topic tag, computed anew each time the
 * tag is read; save and load carry only base reaction fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellRecentMemory : Reaction
	{
		public override void Init()
		{
			base.Init();
			tagsTopic.Add( "memory", ( payload ) =>
			{
				// The payload must be a Character, since the as cast gives null otherwise; its
				// personality tells about the target, and a null story falls back to the fixed
				// line.
				return ( payload as Character ).Personality.GetRecentMemoryAsStory( target ) ?? "I don't have anything to add to that.";
			} );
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
				rowType = typeof( ReactionTellRecentMemory.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellRecentMemory();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
