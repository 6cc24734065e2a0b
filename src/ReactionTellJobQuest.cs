/*
 * Offers the speaker's job as a "job" topic tag under the description "Tell Job Quest"; Init reads
 * the job from the character's facts, and the row holds only base reaction fields.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellJobQuest : Reaction
	{
		public Job		job;

		public override string GetDescription()
		{
			return "Tell Job Quest";
		}

		public override void Init()
		{
			base.Init();
			job = character.Get<Job>( Facts.job );
			// The tag reads the job field each time it is used, so a later change to job shows
			// through.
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
				rowType = typeof( ReactionTellJobQuest.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellJobQuest();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
