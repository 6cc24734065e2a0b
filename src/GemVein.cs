/*
 * Non-renewable gem vein whose saved row holds only the Gem inside its GemItem. On load
 * FillReference wraps that Gem in a new GemItem. If the lookup returns null, RegenerateGem waits
 * for OnAfterLoading, then picks a gem valid for the location's features or drops the vein from
 * its location.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
	public class GemVein : Resource
	{
        /// <summary>
        /// Leaves creates null; this constructor is used when loading and in the Resource
        /// catalogue.
        /// </summary>
        public GemVein()
		: base()
		{
			name = "Gem Vein";
			isRenewable = false;
        }

        public GemVein(GemItem gemType, int minSize, int maxSize)
		: base()
		{
			name = "Gem Vein";
			creates = gemType;
			min = minSize;
			max = maxSize;
			isRenewable = false;
		}

		public override ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			DataRow dataRow = new DataRow(); 
			GameSaveSystem.SaveRow(dataRow, this);
			dataRow.SetBaseResourceRow(this);
			// Requires creates to be a GemItem; only its gem is written.
			dataRow.gem = ((GemItem)creates).gem.CreateDataRow();
			return dataRow.id;
		}

		public override void FillReference(Defiance.SaveSystem.BaseDataRow row)
		{
			base.FillReference(row);
			var gemVeinRow = (DataRow)row;
			var resourceGem = (Gem)GameSaveSystem.GetById(gemVeinRow.gem);
			if (resourceGem != null)
			{
				creates = new GemItem(resourceGem);
			}
			else
			{
				GameSaveSystem.OnAfterLoading += RegenerateGem;
			}
		}

		public void RegenerateGem()
		{
			List<Gems> possibleGems = new List<Gems>();
			// Gathers the valid gems of each location feature whose spaced name matches a known
			// environment feature.
			foreach (EnvironmentFeatures environment in location.features)
			{
				var feature = EnvironmentController.Instance.GetEnvironmentFeatureByName(
					environment.ToSpacedString());
				if (feature != null)
					possibleGems.AddRange(feature.validGems);
			}

			if (possibleGems.Count > 0)
			{
				var gemType = ExtensionMethodList.ChooseOne(possibleGems);
				creates = new GemItem(Game.gemList[gemType]);
			}
			else
			{
				location.resources.Remove(this);
			}

			// Unsubscribes so the handler runs only once per subscription.
			GameSaveSystem.OnAfterLoading -= RegenerateGem;
		}

		public class DataRow : ResourceDataRow
		{
			public ulong gem;

			public DataRow()
			: base()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(DataRow).ToString();
			}

			public override Defiance.SaveSystem.ISaveable Extract()
			{
				GemVein resource = new GemVein(); 
				SetBaseResource(resource);
				return resource;
			}
		}
	}
}
