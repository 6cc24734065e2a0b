/*
 * Base definition of a terrain feature. It holds walk, pathing, climate and height modifiers
 * together with pools of resources and gems that can appear where the feature sits. Subclasses set
 * their modifiers in the constructor and fill their pools in FinalSetup, which must run before the
 * apply and placement methods can draw anything. Resources are keyed by name, so
 * GetMatchingResources and GetMissingResources compare locations by resource name, and each
 * placement adds a new instance to the location.
 */
using System.Collections.Generic;
using Defiance;
using System.Linq;

namespace Archmage
{
	public class Feature
	{
		public string name;
		public EnvironmentFeatures type;
		public HexMapLayer sortingLayer;
		public float moistureModifier;
		public float temperatureModifier;
		public float walkCostModifier;
		public float pathingWeightModifier;
		public int heightModifier;
		public List<Item> validRawMaterials;
        public Dictionary<string, Resource> validResourcesDict;
		public List<Gems> validGems;
        public List<BaseEnvironments> invalidBaseEnvironmentTypes;
        public List<EnvironmentFeatures> invalidEnvironmentFeatures;

        /// <summary>
        /// Threshold that a utility.d100() roll must be strictly below for each valid gem type.
        /// Subclasses raise or lower it.
        /// </summary>
        protected float gemChance = 5f;   //out of 100 chance

		public Feature()
		{
			sortingLayer = HexMapLayer.TerrainFeatures;
			moistureModifier = 0;
			temperatureModifier = 0;
			walkCostModifier = 0;
			pathingWeightModifier = 0;
			heightModifier = 0;
            validRawMaterials = new List<Item>();
			validResourcesDict = new Dictionary<string, Resource>();
			validGems = new List<Gems>();
            invalidBaseEnvironmentTypes = new List<BaseEnvironments>();
            invalidEnvironmentFeatures = new List<EnvironmentFeatures>();
        }

		public virtual void FinalSetup()
		{

		}

		public void ApplyResourcesToLocation(Location location)
		{
			if (validResourcesDict == null || validResourcesDict.Count == 0)
				return;

			// Works on a copy so that removing picked entries below leaves the feature's
			// dictionary untouched.
			List<Resource> availibleResources = validResourcesDict.Values.ToList();

			if (utility.d100() <= location.resourcesChance)
			{
				int maxResources = availibleResources.Count;
				int numOfResources = 1;
				// The count list matches the pool size: with 2 resources at most 2 are placed, and
				// with 3 or more at most 3. In each list the value 1 appears twice.
				if (maxResources == 2)
				{
					numOfResources = utility.ChooseWeighted<int>(new int[]{1,1,2});
				}
				if (maxResources >= 3)
				{
					numOfResources = utility.ChooseWeighted<int>(new int[]{1,1,2,3});
				}

				for(int i = 0; i < numOfResources; i++)
				{
					Resource itemToAdd = utility.ChooseOneWeighted<Resource>(availibleResources);
					// Removing the pick means one location never gets the same resource type twice
					// in a single call.
					availibleResources.Remove(itemToAdd);
					// Each location receives a new instance of the chosen resource's runtime type,
					// built through its parameterless constructor, instead of the shared template
					// kept in the dictionary.
					Resource item = (Resource)System.Activator.CreateInstance(itemToAdd.GetType());
					location.AddResource(item);
				}
			}
		}

		public virtual void ApplyFishResourceToLocation(Location location)
		{
			
		}

		/// <summary>
		/// Appends this feature's name directly, with no separator in between. Subclasses may put
		/// their own wording in front instead.
		/// </summary>
		public virtual string AttachNameToString(string otherName)
		{
			return otherName + name;
		}

        public List<Resource> GetMatchingResources(List<Resource> resources)
        {
            List<Resource> matchingResources = new List<Resource>();
            foreach(var resource in resources)
            {
                // Null resources and resources without a name are skipped, and the rest are kept
                // when their name is a key in the valid pool.
                if(resource != null && resource.name != null && validResourcesDict.ContainsKey(resource.name))
                {
                    matchingResources.Add(resource);
                }
            }
            return matchingResources;
        }

        /// <summary>
        /// Returns the valid resources whose names do not appear in the given list, for example a
        /// valid pool of {Stone, Metal} checked against [Stone] gives [Metal]. Unlike
        /// GetMatchingResources, this needs every entry in the list to be non-null.
        /// </summary>
        public List<Resource> GetMissingResources(List<Resource> resources)
        {
            var problemFeatureDict = new Dictionary<string, Resource>(validResourcesDict);
            foreach (var resource in resources)
            {
                if(problemFeatureDict.ContainsKey(resource.name))
                {
                    problemFeatureDict.Remove(resource.name);
                }
            }
            return problemFeatureDict.Values.ToList();
        }

		/// <summary>
		/// Each valid gem type is rolled on its own, so one location can get several veins in the
		/// same call.
		/// </summary>
		public void RandomlyPlaceGems(Location location)
		{
			foreach(Gems gemType in validGems)
			{
                if(utility.d100() < gemChance)
				    PlaceGem(location, gemType);
			}
		}

		public void PlaceGem(Location location, Gems gemType)
		{
			Gem gem = Game.gemList[gemType];
            location.AddResource(new GemVein(new GemItem(gem), gem.minimumVeinSize, gem.maximumVeinSize));
		}
	}
}
