/*
 * Defines the Grasslands environment, which links to Bog when wetter and to Plains when drier,
 * with its allowed terrain features and Amethyst as its only gem.
 */
using Defiance;

namespace Archmage;

public class Grasslands : BaseEnvironmentType
{
	public Grasslands()
	{
		this.name = "Grasslands";
		this.environment = BaseEnvironments.Grasslands;
		// The base moisture of 30 lies inside this type's own range, from 20 up to but not
		// including 45, so a tile at base moisture stays Grasslands.
		this.baseMoistureContent = 30f;
		this.baseTemperature = 0f;
		this.temperatureVariance = 2f;
		this.midnightTempReduction = 12f;
		this.pathingWeight = 10f;
		this.hexTileTransitionWeight = 2;
	}

	public override void FinalSetup()
	{
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Wetter, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Bog));
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.WithinRange, this);
		this.connectedEnvironments.Add(EnvironmentalRelativePosition.Dryer, EnvironmentController.Instance.GetBaseEnvironment(BaseEnvironments.Plains));
		// Grasslands becomes Bog at 45, while Bog falls back to Grasslands only below 35. Moisture
		// between 35 and 45 therefore leaves either type where it is.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Wetter, 45f);
		// In the same way, Plains turns into Grasslands only at 30, so values from 20 to just
		// under 30 keep both types unchanged.
		this.environmentalChangeThresholds.Add(EnvironmentalRelativePosition.Dryer, 20f);
		this.validTerrainFeatures.Add(EnvironmentFeatures.Default, EnvironmentController.Instance.GetEnvironmentFeatureByName("BaseGrasslands"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Forest, EnvironmentController.Instance.GetEnvironmentFeatureByName("Forest"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Hill, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Hill.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Mountain, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Mountain.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Chasm, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.Chasm.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.Foliage, EnvironmentController.Instance.GetEnvironmentFeatureByName("Brush"));
		this.validTerrainFeatures.Add(EnvironmentFeatures.AshCovered, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.AshCovered.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoActive, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoActive.ToSpacedString(' ')));
		this.validTerrainFeatures.Add(EnvironmentFeatures.VolcanoDormant, EnvironmentController.Instance.GetEnvironmentFeatureByName(EnvironmentFeatures.VolcanoDormant.ToSpacedString(' ')));
		// ApplyGemResources makes one roll for Amethyst per call, using the inherited gemChance of
		// 5.
		this.validGems.Add(Gems.Amethyst);
	}
}
