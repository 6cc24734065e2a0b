/*
 * Hill feature that raises height by 3 and adds movement costs. It offers five mineral and sand
 * resources, and emerald is its only gem. Its gem threshold is set to 1, lower than the base value
 * of 5, so the emerald roll succeeds less often than the default.
 */
using Defiance;

namespace Archmage
{
    class FeatureHills : Feature
    {
        float emeraldChance = 50f;
        public FeatureHills() : base()
        {
            name = EnvironmentFeatures.Hill.ToSpacedString();
            type = EnvironmentFeatures.Hill;
            sortingLayer = HexMapLayer.TerrainFeatures;
            walkCostModifier = 2.5f;
            pathingWeightModifier = 15f;
            heightModifier = 3;
            gemChance = 1f;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();
			StoneSlab stone = new StoneSlab();
            MetalVein metal = new MetalVein();
            MarbleSlab marble = new MarbleSlab();
            JadeVein jade = new JadeVein();
            BlackSandSource blackSand = new BlackSandSource();
            validResourcesDict.Add(stone.name, stone);
            validResourcesDict.Add(metal.name, metal);
            validResourcesDict.Add(marble.name, marble);
            validResourcesDict.Add(jade.name, jade);
            validResourcesDict.Add(blackSand.name, blackSand);

            validGems.Add(Gems.Emerald);
        }
    }
}
