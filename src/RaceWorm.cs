/*
 * Defines the worm race with only its race type, a fixed first name and save/load support;
 * everything else comes from the Race base class.
 */
using System;

namespace Archmage
{
public class RaceWorm : Race
{
	public RaceWorm()
	{
		type = RaceType.Worm;
	}

	public override string GetCharacterFirstName(Random random, bool isMale)
	{
		// Every worm gets the same first name; random and isMale are ignored.
		return "Worm";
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
			Archmage.RaceWorm obj = new Archmage.RaceWorm();
			SetBaseRace( obj );
			return obj;
		}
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
