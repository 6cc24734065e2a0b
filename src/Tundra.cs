/*
 * Defines the Tundra environment, which lies between Desert and Plains on the moisture scale. It
 * has the steepest midnight cooling of the non-desert types and has no gems and no forest feature.
 */
using Defiance;

namespace Archmage;

public class Tundra : BaseEnvironmentType
{
	public Tundra()
	{
		this.name = "Tundra";
		this.environment = BaseEnvironments.Tundra;
		this.baseMoistureContent = 10f;
		this.baseTemperature = 0f;
		this.temperatureVariance = 3f;
		this.midnightTempReduction = 15f;
		// This repeats the base-class walkCost of 2, so Tundra has the same walking cost as
		// Desert, Plains and Grasslands.
		this.walkCost = 2f;
		this.pathingWeight = 18f;
		this.hexTileTransitionWeight = 5;
	}

	public override void FinalSetup()
	{
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Wetter, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Plains));
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.WithinRange, this);
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Dryer, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Desert));
		// Moisture of 20 or more leads to Plains and moisture below 0 leads to Desert; the base
		// moisture of 10 sits within that range.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Wetter, 20f);
		// Desert turns into Tundra from 10 upward, so a value between 0 and 10 leaves either type
		// unchanged.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Dryer, 0f);
		this.validTerrainFeatures.Add(EnvironmentFeatures.Default, EnvironmentController.Instance.GetEnvironmentFeatureByName("BaseTundra"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Hill, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Hill.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Mountain, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Mountain.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Chasm, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Chasm.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Foliage, EnvironmentController.Instance.GetEnvironmentFeatureByName("Brush"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.AshCovered, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.AshCovered.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoActive, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoActive.ToSpacedString(' ')));
		// No gems are added, so ApplyGemResources on a Tundra location loops over an empty list
		// and adds nothing.
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoDormant, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoDormant.ToSpacedString(' ')));
	}
}
