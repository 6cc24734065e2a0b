/*
 * Exposes a job as the subject of an opinion reply through a "job" topic tag set up in Init; save
 * and load carry only base reaction fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellJobOpinion : Reaction
	{
		public Job		job;

		public override void Init()
		{
			base.Init();
			// Answering a ReactionAskJobOpinion takes the job that question named; any other
			// trigger, including a null reactionTo, falls back to the speaker's own job fact.
			if ( reactionTo is ReactionAskJobOpinion )
			{
				job = ( reactionTo as ReactionAskJobOpinion ).job;
			}
			else
			{
				job = character.Get<Job>( Facts.job );
			}
			tagsTopic.Add( "job", ( payload ) =>
			{
				return job;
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
				rowType = typeof( ReactionTellJobOpinion.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellJobOpinion();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
