/*
 * Reports how the speaker's hometown regards them: Init stores the hometown's public opinion of
 * the character and exposes it through a "reputation" topic tag. The description reads "Tell
 * Skills" and OnDo only runs the base step.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellReputation : Reaction
	{
		public int		reputation;

		public override string GetDescription()
		{
			return string.Format( "Tell Skills" );
		}

		public override void Init()
		{
			base.Init();
			// Read once here, so later opinion changes never reach the tag, and the row does not
			// store it.
			reputation = character.Hometown.PublicOpinion( character );
			tagsTopic.Add( "reputation", ( payload ) =>
			{
				return reputation;
			} );
		}

		public override void OnDo()
		{
			base.OnDo();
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
				rowType = typeof( ReactionTellReputation.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellReputation();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
