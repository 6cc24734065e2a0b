/*
 * Defines the wolf race. The constructor sets its race type, its habitats, a single preferred
 * location feature and its slang lists, and the overrides give names, meat and body handling. It
 * is saved through CreateDataRow and loaded through DataRow.Extract.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
public class RaceWolf : Race
{
	public override string Slang()
	{
		return utility.ChooseOne(slang);
	}

	public override string SlangPlural()
	{
		return utility.ChooseOne(slangPlural);
	}

	public RaceWolf()
	{
		type = RaceType.Wolf;

		// Environments
		inhabitableEnvironmentTypes = new List<BaseEnvironments> {
			BaseEnvironments.Desert,
			BaseEnvironments.Grasslands,
			BaseEnvironments.Plains,
			BaseEnvironments.Bog,
			BaseEnvironments.Tundra,
		};
		inhabitableFeatures = new List<EnvironmentFeatures> {
			EnvironmentFeatures.Mountain,
			EnvironmentFeatures.Hill,
			EnvironmentFeatures.Forest,
		};
		preferredLocationFeatures = new List<string> {
			EnvironmentTags.Scenic.ToSpacedString(),
		};

		// Language
		slang = new List<string> { "beast", "fiend", "dog", "hound", "mutt" };
		// The plural list follows the singular list's order, word for word.
		slangPlural = new List<string> { "beasts", "fiends", "dogs", "hounds", "mutts" };

	}

	public override string GetCharacterFirstName(Random random, bool isMale)
	{
		List<string> possibleNames = new List<string> { "Fang", "Claw", "Tooth", "Scar", "Growl", "Grizzle" };
		return utility.ChooseOne(random, possibleNames);
	}

	public override void HandleBody(Lair lair, Body c)
	{
		// The dead character's inventory goes to the ground, and the body gets one of three
		// descriptions of being eaten.
		c.character.DropInventoryToGround();
		c.postHandledDescription = utility.Choose(
			"Most of the flesh has been eaten away.",
			"The body has been torn into several chunks and eaten.",
			"All that remains are some bones, hands, and feet."
		);
	}

	public override Archmage.Item MeatType()
	{
		return new MeatWolf();
	}

	public class DataRow: Race.RaceDataRow
	{
		public DataRow()
		{
			id = GameSaveSystem.GetNextId();
			rowType = typeof( DataRow ).ToString();
		}

		public override Defiance.SaveSystem.ISaveable Extract()
		{
			Archmage.RaceWolf obj = new Archmage.RaceWolf();
			SetBaseRace( obj );
			return obj;
		}
	}
	protected override List<RaceType> GetSecondaryRaceTypes()
	{
		return new List<RaceType> { RaceType.Goblin };
	}
	public override ulong CreateDataRow()
	{
		// A race that was already saved returns its recorded id from visitedObjects, so an object
		// reached twice gets only one row. Otherwise a new row is saved with this object before
		// SetBaseRaceRow fills in the shared race fields.
		if ( GameSaveSystem.visitedObjects.ContainsKey( this ) )
		{
			return GameSaveSystem.visitedObjects[this];
		}

		DataRow row = new DataRow();
		GameSaveSystem.SaveRow( row, this );
		row.SetBaseRaceRow( this );

		return row.id;
	}
}

}
