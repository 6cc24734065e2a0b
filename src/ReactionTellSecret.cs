/*
 * Lets the teller reveal their own secret. Prep step 0 offers one choice that copies the
 * character's Secret into a private field, and a "secret" topic tag returns that field to
 * dialogue. OnDo only runs the base step, and the row stores no secret.
 */
using System;
using System.Collections.Generic;
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellSecret : Reaction
	{
		Secret		secret;

		public override string GetDescription()
		{
			return string.Format( "Tell Secret" );
		}

		public override void Init()
		{
			base.Init();

			// Until the prep action runs, secret keeps its default null, and so does the tag.
			tagsTopic.Add( "secret", ( payload ) =>
			{
				return secret;
			} );

		}

		public override Dictionary<string, Action> GetPrepStep(int id)
		{
			switch ( id )
			{
				case 0:
					return GetActionList();
			}
			return null;
		}

		private Dictionary<string, Action> GetActionList()
		{
			var list = new Dictionary<string, Action>();

			// The list holds only this one entry, labelled with the teller's full name.
			list.Add( string.Format( "Tell secret about {0}", character.FullName ), () =>
			{
				secret = character.Secret;
			} );

			return list;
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
				rowType = typeof( ReactionTellSecret.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellSecret();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
