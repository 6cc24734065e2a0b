/*
 * Base feature for desert terrain. Its resource pool holds the two agave plants, keyed by their
 * names.
 */
namespace Archmage
{
    class FeatureBaseDesert : Feature
    {
        public FeatureBaseDesert() : base()
        {
            name = "BaseDesert";
            type = EnvironmentFeatures.Default;
        }

		public override void FinalSetup()
		{
			base.FinalSetup();

			PlantAgaveYellow yellowAgave = new PlantAgaveYellow();
			PlantAgavePurple purpleAgave = new PlantAgavePurple();
			validResourcesDict.Add(yellowAgave.name, yellowAgave);
			validResourcesDict.Add(purpleAgave.name, purpleAgave);
		}
    }
}
