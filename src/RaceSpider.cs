/*
 * Defines the spider race. The constructor sets its race type, the environments and features it
 * can live in, and the location features it prefers. The overrides supply first names, slang, its
 * meat item and what happens to a body in its lair. CreateDataRow and the nested DataRow save and
 * rebuild the race, and the Race base row handles the shared fields.
 */
using System;
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
public class RaceSpider : Race
{
	public override string Slang()
	{
		return utility.ChooseOne(slang);
	}

	public override string SlangPlural()
	{
		return utility.ChooseOne(slangPlural);
	}

	public RaceSpider()
	{
		type = RaceType.Spider;

		// Environments
		inhabitableEnvironmentTypes = new List<BaseEnvironments> {
			BaseEnvironments.Grasslands,
			BaseEnvironments.Plains,
			BaseEnvironments.Bog,
			BaseEnvironments.Desert,
		};
		inhabitableFeatures = new List<EnvironmentFeatures> {
			EnvironmentFeatures.Mountain,
			EnvironmentFeatures.Hill,
			EnvironmentFeatures.Forest,
		};
		// Preferred features are stored as spaced strings, so tags from EnvironmentTags and from
		// EnvironmentFeatures can share one list.
		preferredLocationFeatures = new List<string> {
			EnvironmentTags.Abundant.ToSpacedString(),
			EnvironmentFeatures.Forest.ToSpacedString(),
			EnvironmentTags.Scenic.ToSpacedString(),
		};
	}

	public override string GetCharacterFirstName(Random random, bool isMale)
	{
		List<string> possibleNames = new List<string> { "Fang", "Claw", "Scratch", "Bite" };
		return utility.ChooseOne(random, possibleNames);
	}

	public override void HandleBody(Lair lair, Body body)
	{
		// The body stays whole in the lair's inventory, and its description is replaced to show it
		// was drained.
		lair.inventory.Add(body);
		body.postHandledDescription = "Bound in webbing is the husk of a person. All fluids have been sucked dry.";
	}

	public override Archmage.Item MeatType()
	{
		return new MeatSpider();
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
			Archmage.RaceSpider obj = new Archmage.RaceSpider();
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
