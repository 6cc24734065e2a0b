/*
 * Exposes the speaking character's job to dialogue. Init reads the job fact and registers a "job"
 * topic tag that returns it, and save and load carry only base reaction fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellJob : Reaction
	{
		public Job		job;

		public override void Init()
		{
			base.Init();
			job = character.Get<Job>( Facts.job );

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
				rowType = typeof( ReactionTellJob.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				// The row carries no job, so the field gets its value only when Init runs.
				var obj = new ReactionTellJob();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
