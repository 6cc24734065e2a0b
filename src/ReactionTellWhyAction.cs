/*
 * Explains an earlier action. Init looks two steps back along reactionTo and, when that action was
 * a wellbeing report, picks a matching memory; it then exposes the memory and the action through
 * "memory" and "actionExplaining" topic tags. Neither field is saved.
 */
using System;
using Defiance.SaveSystem;

namespace Archmage
{
	public class ReactionTellWhyAction : Reaction
	{
		Memory			memory;
		Reaction		actionExplaining;

		public override string GetDescription()
		{
			// Init must run first, or actionExplaining is null here.
			return string.Format( "Tell Why {0}", actionExplaining.GetDescription() );
		}

		public override void Init()
		{
			base.Init();
			// Both reactionTo and its own reactionTo must be set; this takes the reaction that the
			// answered reply was itself responding to.
			actionExplaining = reactionTo.reactionTo;
			if ( actionExplaining is ReactionTellWellbeing )
			{
				if ( Trait.IsWellbeingMatch( WellbeingType.Great, actionExplaining.delivery.wellbeing ) )
				{
					memory = Defiance.utility.Choose( character.brain.GetGoodMemories() );
				}
				// The checks are independent, so if both match the bad memory replaces the good
				// one; with neither, or for any other action, memory stays null.
				if ( Trait.IsWellbeingMatch( WellbeingType.Bad, actionExplaining.delivery.wellbeing ) )
				{
					memory = Defiance.utility.Choose( character.brain.GetBadMemories() );
				}
			}

			tagsTopic.Add( "memory", ( payload ) =>
			{
				return memory;
			} );

			tagsTopic.Add( "actionExplaining", ( payload ) =>
			{
				return actionExplaining;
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
				rowType = typeof( ReactionTellWhyAction.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				var obj = new ReactionTellWhyAction();
				SetBaseReaction( obj );
				return obj;
			}
		}
	}
}
