/*
 * Forest feature that raises height and moisture, adds modest movement costs, lists Wood as a raw
 * material and herbs as a resource. It puts "Forested" in front of other names.
 */
namespace Archmage
{
    class FeatureForest : Feature
    {
        public FeatureForest() : base()
        {
            name = "Forest";
            type = EnvironmentFeatures.Forest;
            sortingLayer = HexMapLayer.TerrainFeaturesAbove;
            moistureModifier = 1f;
			walkCostModifier = 1f;
			pathingWeightModifier = 2f;
            heightModifier = 1;
        }
        public override void FinalSetup()
        {
            base.FinalSetup();
            validRawMaterials.Add(new Wood());

            PlantHerb herb = new PlantHerb();
            validResourcesDict.Add(herb.name, herb);
        }

        /// <summary>
        /// Replaces the base behaviour completely, so the feature's own name is not used. For
        /// example, "Hills" becomes "ForestedHills".
        /// </summary>
        public override string AttachNameToString(string otherName)
        {
            return "Forested" + otherName;
        }
    }
}
