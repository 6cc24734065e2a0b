/*
 * Base feature for bog terrain. It gives herb, spice and dye resources and fills its fish stock
 * only with swamp-water species.
 */
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    class FeatureBaseBog : Feature
    {
        public FeatureBaseBog() : base()
        {
            name = "BaseBog";
            // All base-environment features share the Default type, so their name, not their type,
            // is what tells them apart.
            type = EnvironmentFeatures.Default;
        }

		/// <summary>
		/// validResourcesDict.Add throws on a duplicate key, so calling this more than once on the
		/// same instance fails on the second call.
		/// </summary>
		public override void FinalSetup()
		{
			base.FinalSetup();

            PlantGarlic garlic = new PlantGarlic();
            PlantGinger ginger = new PlantGinger();
            PlantLemongrass lemongrass = new PlantLemongrass();
            PlantCocoa cocoa = new PlantCocoa();
            DyeSource dyeSource = new DyeSource();

            validResourcesDict.Add(garlic.name, garlic);
            validResourcesDict.Add(ginger.name, ginger);
            validResourcesDict.Add(lemongrass.name, lemongrass);
            validResourcesDict.Add(cocoa.name, cocoa);
            validResourcesDict.Add(dyeSource.name, dyeSource);
        }

        /// <summary>
        /// Keeps only species marked swampWater, sorts them by ascending minSkill, and hands that
        /// ordered list to the world, which decides how fish are placed.
        /// </summary>
        public override void ApplyFishResourceToLocation(Location location)
        {
            List<FishSpecies> potentialFish = Game.Instance.world.GetFishSpecies();

            potentialFish = potentialFish.Where(f => f.swampWater == true).ToList();
            potentialFish = potentialFish.OrderBy(f => f.minSkill).ToList();

            Game.Instance.world.AddFishResource(potentialFish, location);
        }
    }
}
