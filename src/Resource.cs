/*
 * Base for harvestable world resources: subclass constructors set the design fields, Produce draws
 * a new population once its cooldown has passed, and each Harvest removes one unit and returns a
 * copy of the created item. ResourceDataRow saves the runtime state, and FillReference resolves
 * location and lastProduced after rows are extracted. A static catalogue of one instance per kind
 * maps items back to the resource that yields them.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;
using Defiance.SaveSystem;
using UnityEngine;

namespace Archmage
{
	public class Resource : ISaveable
	{
		public Location location;
		public WorldDate lastProduced;
		public bool hasBeenProduced;
		public bool known;
		/// <summary>
		/// Units left to harvest; Produce replaces this value and Harvest lowers it by one.
		/// </summary>
		public int population;

		[DesignAttribute]
		public string name;
		[DesignAttribute]
		public Item creates;
		[DesignAttribute]
		public float produceCooldown;
		[DesignAttribute]
		public int min;
		[DesignAttribute]
		public int max;
		[DesignAttribute]
		public Season applicableSeasons;
		[DesignAttribute]
		public bool isRenewable;

		public Resource()
		{
			known = false;
			min = 1;
			max = 1;
			applicableSeasons = Season.Any;
			produceCooldown = WorldDate.hoursPerMonth;
			isRenewable = true;
			hasBeenProduced = false;
		}

		public void Produce()
		{
			// A non-renewable resource produces only once.
			if (!isRenewable && hasBeenProduced)
				return;

			float hoursPassed = 0;
			if (lastProduced != null)
				hoursPassed = (Game.Instance.Now - lastProduced).InPartialHours;

			// The cooldown is in hours and must be strictly exceeded: with the default monthly
			// cooldown, a resource last produced less than a month ago keeps its current
			// population.
			if (lastProduced == null || hoursPassed > produceCooldown)
			{
				// Replaces the remaining population instead of adding to it.
				population = utility.RandomRangeWeighted(min, max);
				lastProduced = Game.Instance.Now;
				hasBeenProduced = true;
			}
		}

		public virtual bool IsHarvestable()
		{
			return IsRightSeason() && population > 0;
		}

		public bool IsRightSeason()
		{
			// A value of 0 matches any season; otherwise the current season must equal it exactly.
			return applicableSeasons == 0 || Game.Instance.Now.Season == applicableSeasons;
		}

		public virtual Item Harvest()
		{
			if (IsHarvestable())
			{
				population--;
				return Create();
			}
			return null;
		}

		public T Harvest<T>()
			where T : Item
		{
			// Returns null both when nothing is harvestable and when the item is not a T.
			return Harvest() as T;
		}

		public virtual Item Create()
		{
			// Requires creates to be set; a null creates throws here.
			return creates.Clone();
		}

		public override string ToString()
		{
			return name;
		}

		public virtual int ResourcesLeftCount()
		{
			if (creates == null)
				return 0;

			return population;
		}

		/// <summary>
		/// One instance per kind; GemVein and Fishery built this way have no creates, so lookups
		/// skip them.
		/// </summary>
		static List<Resource> allResources = new List<Resource>() {
			new BlackSandSource(),
			new CopperVein(),
			new DyeSource(),
			new Fishery(),
			new GemVein(),
			new HerdElk(),
			new HerdLivestock(),
			new JadeVein(),
			new MarbleSlab(),
			new MetalVein(),
			new PlantAgavePurple(),
			new PlantAgaveYellow(),
			new PlantBeeHive(),
			new PlantCocoa(),
			new PlantFireseed(),
			new PlantGarlic(),
			new PlantGinger(),
			new PlantHerb(),
			new PlantLemongrass(),
			new PlantNut(),
			new PlantRose(),
			new PlantSnowmoss(),
			new PlantTimber(),
			new SilverVein(),
			new StoneSlab()
		};

		public static Resource GetResourceForItem(Item item)
		{
			// Returns null when no catalogue entry creates an item with this id.
			return allResources.FirstOrDefault(x => ResourceCreatesItem(x, item));
		}

		private static bool ResourceCreatesItem(Resource resource, Item item)
		{
			if (resource.creates == null)
				return false;

			return resource.creates.id == item.id;
		}

		public virtual ulong CreateDataRow()
		{
			if (GameSaveSystem.visitedObjects.ContainsKey(this))
				return GameSaveSystem.visitedObjects[this];

			var dataRow = new ResourceDataRow();
			dataRow.SetBaseResourceRow(this);
			GameSaveSystem.SaveRow(dataRow, this);
			return dataRow.id;
		}

		public virtual void FillReference(BaseDataRow row)
		{
			var resourceRow = (ResourceDataRow)row;
			location = GameSaveSystem.GetById(resourceRow.location) as Location;
			lastProduced = GameSaveSystem.GetById(resourceRow.lastProduced) as WorldDate;
		}

		public class ResourceDataRow : BaseDataRow
		{
			public bool hasBeenProduced;
			public bool known;
			public int population;
			public ulong location;
			public ulong lastProduced;

			public ResourceDataRow()
			{
				id = GameSaveSystem.GetNextId();
				rowType = typeof(ResourceDataRow).ToString();
			}

			public override ISaveable Extract()
			{
				Resource resource = new Resource();
				SetBaseResource(resource);
				return resource;
			}

			public virtual void SetBaseResource(Resource resource)
			{
				resource.hasBeenProduced = hasBeenProduced;
				resource.known = known;
				resource.population = population;
			}

			public virtual void SetBaseResourceRow(Resource resource)
			{
				hasBeenProduced = resource.hasBeenProduced;
				known = resource.known;
				population = resource.population;
				// Saves referenced objects as their own rows; a null reference is stored as 0.
				location = resource.location?.CreateDataRow() ?? 0;
				lastProduced = resource.lastProduced?.CreateDataRow() ?? 0;
			}
		}
	}
}
