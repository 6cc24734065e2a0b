/*
 * Sets up the wettest base environment, with height 0, no structures and a high pathing weight,
 * and with a moisture range whose only exit leads down to Bog.
 */
using Defiance;

namespace Archmage;

public class BodyOfWater : BaseEnvironmentType
{
	public BodyOfWater()
	{
		this.name = "Body Of Water";
		this.environment = BaseEnvironments.BodyOfWater;
		this.baseMoistureContent = 100f;
		this.baseTemperature = 5f;
		this.temperatureVariance = 1f;
		this.midnightTempReduction = 4f;
		this.height = 0;
		this.walkCost = 1f;
		this.pathingWeight = 75f;
		this.canHaveStructures = false;
		this.hexTileTransitionWeight = 0;
	}

	public override void FinalSetup()
	{
		// Wetter and WithinRange both map to this type, so the only real transition is Dryer.
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Wetter, this);
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.WithinRange, this);
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Dryer, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Bog));
		// With a positive-infinity bound, only an infinite moisture value counts as Wetter. In
		// practice, moisture below 60 is the only change CheckMoistureOutsideRange reports.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Wetter, float.PositiveInfinity);
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Dryer, 60f);
		this.validTerrainFeatures.Add(EnvironmentFeatures.IceBerg, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.IceBerg.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Lake, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Lake.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Ocean, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Ocean.ToSpacedString(' ')));
	}
}
