/*
 * Dormant volcano feature with the same height and movement penalties as the active one but no
 * temperature change. It offers stone, metal, copper and silver. Garnet, topaz and pink topaz are
 * added with AddIfDistinct, so each gem type appears only once in the list.
 */
using Defiance;

namespace Archmage
{
    class FeatureVolcanoDormant : Feature
    {
        public FeatureVolcanoDormant() : base()
        {
            name = EnvironmentFeatures.VolcanoDormant.ToSpacedString();
            type = EnvironmentFeatures.VolcanoDormant;
            sortingLayer = HexMapLayer.TerrainFeatures;
            walkCostModifier = 7.5f;
            pathingWeightModifier = 25f;
            heightModifier = 5;
        }

        public override void FinalSetup()
        {
            base.FinalSetup();
            StoneSlab stone = new StoneSlab();
            MetalVein metal = new MetalVein();
            CopperVein copper = new CopperVein();
            SilverVein silver = new SilverVein();
            
            validResourcesDict.Add(stone.name, stone);
            validResourcesDict.Add(metal.name, metal);
            validResourcesDict.Add(copper.name, copper);
            validResourcesDict.Add(silver.name, silver);

            validGems.AddIfDistinct(Gems.Garnet);
            validGems.AddIfDistinct(Gems.Topaz);
            validGems.AddIfDistinct(Gems.PinkTopaz);
        }
    }
}
