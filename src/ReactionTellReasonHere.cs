/*
 * Exposes a reason string to dialogue through a "reason" topic tag; the description reads "Tell
 * Skills" and OnDo adds nothing beyond the base reaction.
 */
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellReasonHere : Reaction
	{
		public string		reason;

		public override string GetDescription()
		{
			return string.Format( "Tell Skills" );
		}

		public override void Init()
		{
			base.Init();
			// Every Init resets reason to "UNSET"; the tag reads the field when used, so text set
			// afterwards is what dialogue sees. The row does not store reason.
			reason = "UNSET";
			tagsTopic.Add( "reason", ( payload ) =>
			{
				return reason;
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
				rowType = typeof( ReactionTellReasonHere.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellReasonHere();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
