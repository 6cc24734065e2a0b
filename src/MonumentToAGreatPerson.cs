/*
 * Implements a monument to one great person that takes its name from that person and describes
 * them by epitaph, most significant event and death. The person is saved as a row id and relinked
 * in FillReference, because Extract builds the object with the parameterless constructor.
 */
using Defiance;
using Defiance.SaveSystem;

namespace Archmage
{
	public class MonumentToAGreatPerson : Monument
	{
		public class BuildingDataRow : AbstractBuildingDataRow
		{
			public ulong greatPerson;

			public BuildingDataRow()
			{
				this.id = GameSaveSystem.GetNextId();
				this.rowType = typeof(MonumentToAGreatPerson.BuildingDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				MonumentToAGreatPerson monumentToAGreatPerson = new MonumentToAGreatPerson();
				base.SetBaseLocation(monumentToAGreatPerson);
				return monumentToAGreatPerson;
			}
		}

		private GreatPerson greatPerson;

		/// <summary>
		/// Used when loading; greatPerson stays null until FillReference runs.
		/// </summary>
		public MonumentToAGreatPerson()
		{
			this.buildingType = BuildingType.MonumentToAGreatPerson;
		}

		public MonumentToAGreatPerson(GreatPerson greatPerson)
		{
			this.buildingType = BuildingType.MonumentToAGreatPerson;
			this.greatPerson = greatPerson;
			this.name = greatPerson.name.Possessive() + " Monument";
			this.menuPrompt = this.name;
			this.helpText = "A monument dedicated to the legendary feats of " + greatPerson.name + ".";
		}

		/// <summary>
		/// Requires greatPerson to be set; joins the epitaph, the most significant event and the
		/// death with newlines, in that order.
		/// </summary>
		protected override string GenerateDescription()
		{
			string mostSignificantEventDescription = this.greatPerson.GetMostSignificantEventDescription();
			string deathDescription = this.greatPerson.GetDeathDescription();
			return this.greatPerson.epitaph + "\n" + mostSignificantEventDescription + "\n" + deathDescription;
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
			{
				return GameSaveSystem.visitedObjects[this];
			}
			MonumentToAGreatPerson.BuildingDataRow buildingDataRow = new MonumentToAGreatPerson.BuildingDataRow();
			GameSaveSystem.SaveRow(buildingDataRow, this);
			buildingDataRow.SetBaseLocationRow(this);
			// A missing person is written as id 0.
			buildingDataRow.greatPerson = (this.greatPerson != null) ? this.greatPerson.CreateDataRow() : 0uL;
			return buildingDataRow.id;
		}

		public override void FillReference(BaseDataRow row)
		{
			base.FillReference(row);
			MonumentToAGreatPerson.BuildingDataRow buildingDataRow = row as MonumentToAGreatPerson.BuildingDataRow;
			// The lookup is cast with as, so an id that does not resolve to a GreatPerson leaves
			// the field null.
			this.greatPerson = (GameSaveSystem.GetById(buildingDataRow.greatPerson) as GreatPerson);
		}
	}
}
