/*
 * Defines the Plains environment, in the middle of the moisture ladder between Tundra and
 * Grasslands, with its terrain features and Sapphire as its only gem.
 */
using Defiance;

namespace Archmage;

public class Plains : BaseEnvironmentType
{
	public Plains()
	{
		this.name = "Plains";
		this.environment = BaseEnvironments.Plains;
		this.baseMoistureContent = 20f;
		this.baseTemperature = 0f;
		this.temperatureVariance = 2f;
		this.midnightTempReduction = 12f;
		this.pathingWeight = 10f;
		// Across the types shown, hexTileTransitionWeight runs Body Of Water 0, Bog 1, Grasslands
		// 2, Plains 3, Desert 4 and Tundra 5, so each type has a distinct value.
		this.hexTileTransitionWeight = 3;
	}

	public override void FinalSetup()
	{
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Wetter, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Grasslands));
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.WithinRange, this);
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Dryer, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Tundra));
		// Moisture of 30 or more gives Grasslands, and moisture below 10 gives Tundra; the base
		// moisture of 20 is inside that span.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Wetter, 30f);
		// Tundra turns into Plains only at 20, so moisture from 10 to just under 20 keeps a Tundra
		// tile Tundra and a Plains tile Plains.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Dryer, 10f);
		this.validTerrainFeatures.Add(EnvironmentFeatures.Default, EnvironmentController.Instance.GetEnvironmentFeatureByName("BasePlains"));
		// Plains and Grasslands both resolve "Forest" to the same Feature object from the
		// controller's list, so the two types share it.
		this.validTerrainFeatures.Add(EnvironmentFeatures.Forest, EnvironmentController.Instance.GetEnvironmentFeatureByName("Forest"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Hill, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Hill.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Mountain, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Mountain.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Chasm, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Chasm.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Foliage, EnvironmentController.Instance.GetEnvironmentFeatureByName("Brush"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.AshCovered, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.AshCovered.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoActive, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoActive.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoDormant, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoDormant.ToSpacedString(' ')));
		this.validGems.Add(Gems.Sapphire);
	}
}
