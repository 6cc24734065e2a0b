/*
 * Defines the Desert environment, the driest end of the moisture ladder. It links to Tundra when
 * wetter and to itself otherwise, lists its allowed terrain features, and adds Ruby as its only
 * gem, with a gemChance slightly below the default.
 */
using Defiance;

namespace Archmage;

public class Desert : BaseEnvironmentType
{
	public Desert()
	{
		this.name = "Desert";
		this.environment = BaseEnvironments.Desert;
		// This is lower than the base class's 5, so each Ruby roll in ApplyGemResources succeeds
		// less often.
		this.gemChance = 4f;
		this.baseMoistureContent = 0f;
		this.baseTemperature = 40f;
		this.temperatureVariance = 4f;
		this.midnightTempReduction = 35f;
		this.pathingWeight = 15f;
		this.hexTileTransitionWeight = 4;
	}

	public override void FinalSetup()
	{
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Wetter, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Tundra));
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.WithinRange, this);
		// Dryer maps to Desert itself, so even a Dryer result would leave the type unchanged.
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Dryer, this);
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Wetter, 10f);
		// No float is below negative infinity, so CheckMoistureOutsideRange never reports Dryer
		// for Desert. Moisture of 10 or more gives Wetter, which maps to Tundra.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Dryer, float.NegativeInfinity);
		// Literal names such as "BaseDesert" and "Brush" are matched exactly against Feature.name
		// in the controller's list.
		this.validTerrainFeatures.Add(EnvironmentFeatures.Default, EnvironmentController.Instance.GetEnvironmentFeatureByName("BaseDesert"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Cactus, EnvironmentController.Instance.GetEnvironmentFeatureByName("Cactus"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Hill, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Hill.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Mountain, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Mountain.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Chasm, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Chasm.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Foliage, EnvironmentController.Instance.GetEnvironmentFeatureByName("Brush"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.AshCovered, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.AshCovered.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoActive, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoActive.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoDormant, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoDormant.ToSpacedString(' ')));
		this.validGems.Add(Gems.Ruby);
	}
}
