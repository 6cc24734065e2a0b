/*
 * Defines the Bog environment, which sits between Grasslands and Body Of Water on the moisture
 * scale and, unlike the other types here, rolls its own plant, fish and dye resources for each
 * location. Resource placement first passes a gate against the location's resourcesChance. It then
 * makes one independent roll per resource, so any mix of them can be added.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage;

public class Bog : BaseEnvironmentType
{
	/// <summary>
	/// These thresholds are compared with &lt;= against utility.d100() in
	/// ApplyEnvironmentResources.
	/// </summary>
	private float fishChance = 25f;

	private float garlicChance = 70f;

	private float gingerChance = 65f;

	private float lemongrassChance = 60f;

	private float cocoaChance = 5f;

	private float dyeSourceChance = 10f;

	public Bog()
	{
		this.name = "Bog";
		this.environment = BaseEnvironments.Bog;
		this.baseMoistureContent = 50f;
		this.baseTemperature = 10f;
		this.temperatureVariance = 2f;
		this.midnightTempReduction = 8f;
		this.height = 1;
		this.walkCost = 2.5f;
		this.pathingWeight = 20f;
		this.hexTileTransitionWeight = 1;
	}

	public override void FinalSetup()
	{
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Wetter, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.BodyOfWater));
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.WithinRange, this);
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Dryer, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Grasslands));
		// Moisture of 85 or more turns Bog into water, and moisture below 35 turns it into
		// Grasslands; the base moisture of 50 sits inside that range.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Wetter, 85f);
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Dryer, 35f);
		// Feature names are matched exactly against Feature.name. A miss logs an error and stores
		// null under that key.
		this.validTerrainFeatures.Add(EnvironmentFeatures.Default, EnvironmentController.Instance.GetEnvironmentFeatureByName("BaseBog"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Forest, EnvironmentController.Instance.GetEnvironmentFeatureByName("Swamp"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Chasm, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Chasm.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Foliage, EnvironmentController.Instance.GetEnvironmentFeatureByName("Marsh"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.AshCovered, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.AshCovered.ToSpacedString(' ')));
	}

	public override void ApplyEnvironmentResources(Location location)
	{
		base.ApplyEnvironmentResources(location);
		// A roll above resourcesChance skips every resource at once; this gate is separate from
		// the per-resource rolls below.
		if (utility.d100() > location.resourcesChance)
		{
			return;
		}
		if (utility.d100() <= this.fishChance)
		{
			List<FishSpecies> list = Game.Instance.world.GetFishSpecies();
			// Only swamp-water species, ordered from lowest minSkill upward, are passed to
			// AddFishResource.
			list = list.Where((FishSpecies f) => f.swampWater).ToList();
			list = list.OrderBy((FishSpecies f) => f.minSkill).ToList();
			Game.Instance.world.AddFishResource(list, location);
		}
		if (utility.d100() <= this.garlicChance)
		{
			location.AddResource(new PlantGarlic());
		}
		if (utility.d100() <= this.gingerChance)
		{
			location.AddResource(new PlantGinger());
		}
		if (utility.d100() <= this.lemongrassChance)
		{
			location.AddResource(new PlantLemongrass());
		}
		if (utility.d100() <= this.cocoaChance)
		{
			location.AddResource(new PlantCocoa());
		}
		if (utility.d100() <= this.dyeSourceChance)
		{
			location.AddResource(new DyeSource());
		}
	}
}
