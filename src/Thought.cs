/*
 * Pairs a reaction with an interest score and its source, and saves it in two phases.
 * CreateDataRow writes scalars plus the ids of the reaction, source character and reactionTo. On
 * load, Extract builds a Thought with scalars only, and FillReference must run afterwards to turn
 * the ids back into objects.
 */
using UnityEngine;
using Defiance.SaveSystem;

namespace Archmage
{
	public class Thought: ISaveable
	{
		public float		interest;
		public float		interestMin;
		public bool			critical;

		public Reaction			reaction;
		public Character		learnedFrom;

		public Reaction			reactionTo;
		public string			overrideDialogue;

		[ForSerializationOnly]
		private Thought() {}
		public Thought( Reaction reaction, float interest = 5, float interestMin = 0, Character learnedFrom = null )
		{
			this.reaction = reaction;
			this.learnedFrom = learnedFrom;
			this.interest = interest;
			this.interestMin = interestMin;
		}

		/// <summary>
		/// Requires reaction and reaction.delivery to be non-null, or this throws.
		/// </summary>
		public void MakeInevitable()
		{
			interest = 999;
			reaction.delivery.impetus = 999;
			reaction.delivery.force = true;
		}

		public override string ToString()
		{
			// reaction must be set, since only target is null-checked; e.g. interest 5 with no
			// target gives "<b>5 Interest</b> ... TO NA".
			return string.Format( "<b>{0} Interest</b> {1} TO {2}", interest, reaction, reaction.target?.FullName ?? "NA" );
		}

		public virtual ulong CreateDataRow()
		{
			if ( GameSaveSystem.visitedObjects.ContainsKey( this ) )
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var row = new DataRow();
			GameSaveSystem.SaveRow( row, this );
			row.interest = this.interest;
			row.interestMin = this.interestMin;
			row.critical = this.critical;
			row.overrideDialogue = this.overrideDialogue;
			// ?? 0 stores a missing reference as id 0.
			row.reaction = reaction?.CreateDataRow() ?? 0;
			row.learnedFrom = learnedFrom?.CreateDataRow() ?? 0;
			row.reactionTo = reactionTo?.CreateDataRow() ?? 0;

			return row.id;
		}

		public virtual void FillReference( BaseDataRow row )
		{
			// row must be a Thought.DataRow, or x is null and the next line throws; each as cast
			// leaves a field null when the stored object is of another type.
			var x = ( row as DataRow );
			this.reaction = GameSaveSystem.GetById( x.reaction ) as Reaction;
			this.learnedFrom = GameSaveSystem.GetById( x.learnedFrom ) as Character;
			this.reactionTo = GameSaveSystem.GetById( x.reactionTo ) as Reaction;
		}

		public class DataRow : BaseDataRow
		{
			public float					interest;
			public float					interestMin;
			public bool						critical;
			public string					overrideDialogue;

			public ulong					reaction;
			public ulong					learnedFrom;
			public ulong					reactionTo;

			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof( Thought.DataRow ).ToString();
			}

			public override ISaveable Extract()
			{
				// The private constructor leaves reaction, learnedFrom and reactionTo null until
				// FillReference runs.
				return new Thought()
				{
					interest		= this.interest,
					interestMin		= this.interestMin,
					critical		= this.critical,
					overrideDialogue = this.overrideDialogue,
				};
			}
		}
	}
}
