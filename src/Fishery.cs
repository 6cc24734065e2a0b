/*
 * Fishery yielding fish of one species, with a randomly chosen quality and a starting population
 * of 100. Harvesting makes a new Fish of the stored species, and saving writes the Fish as a
 * separate row whose id FillReference resolves on load.
 */
namespace Archmage
{
	public class Fishery : Resource
	{
		public int quality;

		public Fishery()
		: base()
		{
		}

		public Fishery(FishSpecies fishSpecies, Location _location)
		: base()
		{
			location = _location;
			Init(fishSpecies);
		}

		public void Init(FishSpecies fishSpecies)
		{
			// Picks one of five Quality values through ChooseWeighted and keeps it as an int.
			quality = (int)Defiance.utility.ChooseWeighted(
				Quality.Inferior,
				Quality.Normal,
				Quality.Good,
				Quality.Excellent,
				Quality.Exceptional);

			name = fishSpecies.name;
			creates = new Fish(fishSpecies);
			population = 100;
		}

		public override Item Create()
		{
			// Builds a new Fish from the species rather than cloning creates; creates must be a
			// Fish or this throws.
			FishSpecies species = (creates as Fish).species;
			return new Fish(species);
		}

		public override string ToString()
		{
			return "Fishery: " + creates.ToString();
		}

		public override void FillReference(Defiance.SaveSystem.BaseDataRow row)
		{
			base.FillReference(row);
			DataRow resourceRow = row as DataRow;
			creates = GameSaveSystem.GetById(resourceRow.creates) as Item;
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow();
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseResourceRow(this);
			// A null creates is stored as id 0.
			dataRow.creates = creates?.CreateDataRow() ?? 0;
			return dataRow.id;
		}

		public class DataRow : ResourceDataRow
		{
			public ulong creates;

			public DataRow()
			: base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				Fishery resource = new Fishery();
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
