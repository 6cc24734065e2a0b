/*
 * Defines the base data for a town theme: buildings a town must or should have, the town size
 * range it fits, and scores for nearby environment features. Each subclass fills these in its
 * constructor. GetThemeForType creates at most one instance per theme type and caches it in a
 * static dictionary. Every caller therefore shares the same object and its lists, so a change made
 * through one caller is seen by all. Types with no case in the switch are cached as null and keep
 * returning null.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
    public abstract class TownTheme
    {
        public List<BuildingType> requiredBuildings = new List<BuildingType>();
        public List<BuildingType> preferredBuildings = new List<BuildingType>();

        /// <summary>
        /// Subclasses that do not set these keep the Village and LargeCity defaults.
        /// </summary>
        public TownSize minimumTownSize = TownSize.Village;
        public TownSize maximumTownSize = TownSize.LargeCity;
        
        public int prerequisiteFeatureRange; // Used to determine if it need to see is there are features within range of the town's map tile.
        public int minPlacementScore; // Features adjacent to towns are valuable for certain building themes, but the features do not always correspond to the themes! To solve this problem, give features a score and use the score instead.
        /// <summary>
        /// Starts empty; themes that set minPlacementScore add entries here, each feature worth 1.
        /// </summary>
        public Dictionary<EnvironmentFeatures, int> environmentFeatureScores = new Dictionary<EnvironmentFeatures, int>();

        public static Dictionary<TownThemeType, TownTheme> themeInstances = new Dictionary<TownThemeType, TownTheme>();
        
        /// <summary>
        /// Protected, so instances come only from subclasses.
        /// </summary>
        protected TownTheme()
        {
            
        }
        
        public static TownTheme GetThemeForType(TownThemeType type)
        {
            // Returns the cached instance, including a cached null for an unhandled type.
            if (themeInstances.ContainsKey(type))
            {
                return themeInstances[type];
            }
            
            TownTheme themeInstance;

            switch (type)
            {
                case TownThemeType.Mining:
                    themeInstance = new TownThemeMining();
                    break;
                
                case TownThemeType.Farming:
                    themeInstance = new TownThemeFarming();
                    break;
                
                case TownThemeType.Pastoral:
                    themeInstance = new TownThemePastoral();
                    break;
                
                case TownThemeType.Logging:
                    themeInstance = new TownThemeLogging();
                    break;
                
                case TownThemeType.Quarry:
                    themeInstance = new TownThemeQuarry();
                    break;
                
                case TownThemeType.WineCountry:
                    themeInstance = new TownThemeWineCountry();
                    break;
                
                case TownThemeType.Herbalism:
                    themeInstance = new TownThemeHerbalism();
                    break;
                
                case TownThemeType.Frontier:
                    themeInstance = new TownThemeFrontierOutpost();
                    break;
                
                case TownThemeType.Woodworking:
                    themeInstance = new TownThemeWoodworking();
                    break;
                
                case TownThemeType.Metalworking:
                    themeInstance = new TownThemeMetalworking();
                    break;
                
                case TownThemeType.Textile:
                    themeInstance = new TownThemeTextile();
                    break;
                
                case TownThemeType.College:
                    themeInstance = new TownThemeCollege();
                    break;
                
                case TownThemeType.Artistic:
                    themeInstance = new TownThemeArtistic();
                    break;
                
                case TownThemeType.Noble:
                    themeInstance = new TownThemeNoble();
                    break;
                
                case TownThemeType.Market:
                    themeInstance = new TownThemeMarket();
                    break;
                
                case TownThemeType.Religious:
                    themeInstance = new TownThemeReligious();
                    break;
                
                case TownThemeType.Slaver:
                    themeInstance = new TownThemeSlaver();
                    break;

                default:
                    themeInstance = null;
                    break;
            }
            
            // Add cannot meet a duplicate key, because cached types returned above. Null is cached
            // too, so the switch runs once per type.
            themeInstances.Add(type, themeInstance);
            return themeInstance;
        }
    }
}
