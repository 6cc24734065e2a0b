/*
 * Offers a "Tell Skills" reaction whose "skills" topic tag returns a fixed string; Init registers
 * the tag, OnDo only runs the base step, and save and load carry base reaction fields only.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellSkills : Reaction
	{
		public override string GetDescription()
		{
			return string.Format( "Tell Skills" );
		}

		public override void Init()
		{
			base.Init();
			tagsTopic.Add( "skills", ( payload ) =>
			{
				// No skill data is read, so dialogue using this tag always receives the same text.
				return "UNSET";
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
				rowType = typeof( ReactionTellSkills.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellSkills();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
