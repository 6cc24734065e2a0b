/*
 * Base feature for grasslands terrain. Its resource pool holds a beehive and roses, and it keeps
 * the default modifiers.
 */
namespace Archmage
{
    class FeatureBaseGrasslands : Feature
    {
        public FeatureBaseGrasslands() : base()
        {
            name = "BaseGrasslands";
            type = EnvironmentFeatures.Default;
        }

        public override void FinalSetup()
        {
            base.FinalSetup();

            PlantBeeHive beehive = new PlantBeeHive();
            PlantRose rose = new PlantRose();
            validResourcesDict.Add(beehive.name, beehive);
            validResourcesDict.Add(rose.name, rose);
        }
    }
}
