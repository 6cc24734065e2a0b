/*
 * Groups cast options under a label and tracks at most one picked option. It also records whether
 * a pick is required and in which casting contexts the group applies. Options call Select on their
 * category to toggle the pick, and IsSatisfied is true when a pick exists or none is required.
 */
using Defiance.SaveSystem;
using System. Collections;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
	public class CastOptionCategory : ISaveable
	{
		public List<CastOption> castOptions;
		public string label;
		public bool needsToPickOne;
		public CastingContext[] contexts;

		/// <summary>
		/// Not saved, so a loaded category starts with no pick.
		/// </summary>
		CastOption pickedOption;

		public bool IsSatisfied
		{
			get
			{
				return HasPickedOption || !needsToPickOne;
			}
		}

		public bool HasPickedOption
		{
			get
			{
				return pickedOption != null;
			}
		}

		#region Configuration Methods
		/// <summary>
		/// Calls without contexts pass an empty array, which UsesContext treats as applying to
		/// every context.
		/// </summary>
		void Init(string label = "Options", bool isRequired = true, params CastingContext[] contexts)
		{
			this.label = label;
			this.needsToPickOne = isRequired;
			this.pickedOption = null;
			this.castOptions = new List<CastOption>();
			this.contexts = contexts;
		}

		public CastOptionCategory()
		{
			Init();
		}

		public CastOptionCategory(string label)
		{
			Init(label);
		}

		public CastOptionCategory(string label, bool isRequired)
		{
			Init(label, isRequired);
		}

		public CastOptionCategory(string label, bool isRequired, params CastingContext[] contexts)
		{
			Init(label, isRequired, contexts);
		}
		#endregion Configuration Methods

		#region Command Methods
		public void Add(CastOption option)
		{
			castOptions.Add(option);
		}
		public void Select(CastOption option)
		{
			// Selecting the current pick again clears it; any other option, including null,
			// replaces it.
			if(option != pickedOption)
			{
				pickedOption = option;
			} else
			{
				pickedOption = null;
			}
		}
		#endregion

		/// <summary>
		/// Lets foreach walk the options directly on the category.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return this.castOptions.GetEnumerator();
		}

		public bool UsesContext(CastingContext context)
		{
			if (contexts == null || contexts.Length == 0)
			{
				return true;
			}

			return this.contexts.Contains(context);
		}

		#region Save/Load Methods
		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}

			var dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);

			// data row saving:
			dataRow.label = this.label;
			dataRow.needsToPickOne = this.needsToPickOne;
			// Options are saved as ids; the picked option and the contexts are not written.
			dataRow.castOptions.ToID(this.castOptions);

			// end data row saving

			return dataRow.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			var dataRow = (row as DataRow);

			castOptions.ToReferencedObject(dataRow.castOptions);
		}

		public class DataRow : BaseDataRow
		{
			public DataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}
			/// <summary>
			/// Built with the default constructor, so contexts come out empty and the option list
			/// is filled later by FillReference from the stored ids.
			/// </summary>
			public override ISaveable Extract()
			{
				return new CastOptionCategory()
				{
					label = this.label,
					needsToPickOne = this.needsToPickOne,

				}; 
			}

			public string label;
			public bool needsToPickOne;
			public List<ulong> castOptions = new List<ulong>();
		}

		#endregion Save/Load Methods
	}

}
