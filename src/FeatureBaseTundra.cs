/*
 * Base feature for tundra terrain. It offers snowmoss and an elk herd, so a tundra location can
 * receive up to two of them.
 */
namespace Archmage
{
    class FeatureBaseTundra : Feature
    {
        public FeatureBaseTundra() : base()
        {
            name = "BaseTundra";
            type = EnvironmentFeatures.Default;
        }

        public override void FinalSetup()
        {
            base.FinalSetup();

            PlantSnowmoss snowmoss = new PlantSnowmoss();
            HerdElk elk = new HerdElk();
            validResourcesDict.Add(snowmoss.name, snowmoss);
            validResourcesDict.Add(elk.name, elk);
        }
    }
}
