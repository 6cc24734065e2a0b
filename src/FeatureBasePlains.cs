/*
 * Base feature for plains terrain. It offers a single resource, fireseed, so
 * ApplyResourcesToLocation can add at most one.
 */
namespace Archmage
{
    class FeatureBasePlains : Feature
    {
        public FeatureBasePlains() : base()
        {
            name = "BasePlains";
            type = EnvironmentFeatures.Default;
        }

        public override void FinalSetup()
        {
            base.FinalSetup();

            PlantFireseed fireseed = new PlantFireseed();
            validResourcesDict.Add(fireseed.name, fireseed);
        }
    }
}
