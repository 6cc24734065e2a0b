/*
 * Records a tile's season, base environment, root feature, terrain shape and tile id, and tells
 * whether two records differ in any of the four environment fields.
 */
namespace Archmage
{
    public class FeatureComparisonData
    {
        public Season season;
        public BaseEnvironments baseEnvironment;
        public EnvironmentFeatures rootFeatureType;
        public EnvironmentFeatures terrainShape;

        public int tileID;

        public bool IsCoreDifferentFrom(FeatureComparisonData data)
        {
            // tileID is left out, so two different tiles with matching fields count as not
            // different.
            return season != data.season ||
                   baseEnvironment != data.baseEnvironment ||
                   rootFeatureType != data.rootFeatureType ||
                   terrainShape != data.terrainShape;
        }
    }
}
