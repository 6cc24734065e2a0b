/*
 * Scores how desirable a map location is through small rule objects, each returning an integer
 * contribution from one property of the location. A shared base holds a tunable weight: yes/no
 * rules return that weight or zero, neighbour-counting rules multiply it by a clamped count of
 * matching neighbours, and the rest scale it by resource counts or by how close lairs are.
 * Subclass constructors set their weight, and negative weights mark drawbacks. Each rule scores on
 * its own; nothing here adds rules together.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Linq;

namespace Archmage
{
    public abstract class LocationDesirabilityCondition
    {
        /// <summary>
        /// Weight every rule multiplies into its result; it defaults to 1, and subclass
        /// constructors overwrite it, e.g. -3 for an active volcano.
        /// </summary>
        [Design]
        protected int desirability = 1;

        public abstract int CalculateDesirability(Location location);
    }

    /// <summary>A condition that can be checked yes/no on a location, e.g. Terrain == Desert</summary>
    public abstract class LocationDesirabilityConditionBasic : LocationDesirabilityCondition
    {
        public override int CalculateDesirability(Location location)
        {
            // All or nothing: a met condition yields the full weight, an unmet one exactly 0, with
            // no partial credit.
            return IsConditionMet(location) ? desirability : 0;
        }

        public abstract bool IsConditionMet(Location location);
    }

    /// <summary>Locations with forests or rivers are more desirable</summary>
    public class LocationDesirabilityConditionForestOrRivers : LocationDesirabilityConditionBasic
    {
        /// <summary>
        /// When flow is null, the ?. yields null, which never equals FlowType.Water, so a location
        /// with no flow can qualify only through a forest.
        /// </summary>
        public override bool IsConditionMet(Location location) => location.features.Contains(EnvironmentFeatures.Forest) || location.flow?.type == FlowType.Water;
    }

    /// <summary>Locations with points of interest are more desirable</summary>
    public class LocationDesirabilityConditionPointOfInterest : LocationDesirabilityConditionBasic
    {
        /// <summary>
        /// Static, so one flag is shared by every instance and the error is logged at most once per
        /// run rather than once per rule object.
        /// </summary>
        private static bool hasFlaggedWarning;
        public override bool IsConditionMet(Location location)
        {
            if (!hasFlaggedWarning)
            {
                DLogger.Error(114, "This feature has not been implemented, and will not affect desirability calculation");
                hasFlaggedWarning = true;
            }
            return false;
        }
    }

    public class LocationDesirabilityConditionGrasslandOrPlain : LocationDesirabilityConditionBasic
    {
        public override bool IsConditionMet(Location location)
        {
            return location.Environment.environment == BaseEnvironments.Grasslands || location.Environment.environment == BaseEnvironments.Plains;
        }
    }

    public class LocationDesirabilityConditionActiveVolcano : LocationDesirabilityConditionBasic
    {
        /// <summary>
        /// An active volcano costs three times what a dormant one does (-3 against -1).
        /// </summary>
        public LocationDesirabilityConditionActiveVolcano() => desirability = -3;
        public override bool IsConditionMet(Location location) => location.features.Contains(EnvironmentFeatures.VolcanoActive);
    }

    public class LocationDesirabilityConditionDormantVolcano : LocationDesirabilityConditionBasic
    {
        public LocationDesirabilityConditionDormantVolcano() => desirability = -1;
        public override bool IsConditionMet(Location location) => location.features.Contains(EnvironmentFeatures.VolcanoDormant);
    }

    public class LocationDesirabilityConditionUndesirableFeaturesAndTerrain : LocationDesirabilityConditionBasic
    {
        public LocationDesirabilityConditionUndesirableFeaturesAndTerrain() => desirability = -1;
        /// <summary>
        /// A single -1 applies however many of the listed features or terrains match, so a mountain
        /// in a desert still scores only -1.
        /// </summary>
        public override bool IsConditionMet(Location location) => location.features.Contains(EnvironmentFeatures.Mountain) || location.Environment.environment == BaseEnvironments.Bog || location.Environment.environment == BaseEnvironments.Desert || location.Environment.environment == BaseEnvironments.Tundra;
    }

    /// <summary>A condition which counts the number of neighbours which meet some condition. e.g. number of water neighbours</summary>
    public abstract class LocationDesirabilityConditionCountingNeighbours : LocationDesirabilityCondition
    {
        /// <summary>
        /// Upper clamp on the adjusted count; the int.MaxValue default leaves it effectively
        /// unbounded.
        /// </summary>
        [Design]
        protected int maxCount = int.MaxValue;

        /// <summary>
        /// Lower clamp of 0, so subtracting the threshold can never turn a penalty into a bonus or
        /// the reverse.
        /// </summary>
        protected readonly int minCount = 0;

        /// <summary>
        /// Matching neighbours allowed for free; it is subtracted before clamping and defaults to
        /// 0.
        /// </summary>
        [Design]
        protected int threshold;

        public override int CalculateDesirability(Location location)
        {
            // The filter is applied to each neighbour, then the threshold is removed; e.g. 5 water
            // neighbours with threshold 3 gives 2.
            int count = location.GetNeighbors().Where(this.GetFilterFunction()).Count() - threshold;
            // Example for the undesirable coastline: 5 water neighbours gives 5 - 3 = 2, clamped
            // to 2, times -3 = -6; 2 water neighbours gives -1, clamped to 0, so the score is 0.
            return desirability * (int)Math.Clamp(count, minCount, maxCount);
        }

        public abstract Func<Location, bool> GetFilterFunction();
    }

    public class LocationDesirabilityConditionDesirableCoastline : LocationDesirabilityConditionCountingNeighbours
    {
        /// <summary>
        /// Each water neighbour adds 1 up to a cap of 3, so 6 water neighbours still scores only 3.
        /// </summary>
        public LocationDesirabilityConditionDesirableCoastline() => maxCount = 3;

        public override Func<Location, bool> GetFilterFunction() => (location) => { return location.baseEnvironment == BaseEnvironments.BodyOfWater; };
    }

    public class LocationDesirabilityConditionUndesirableCoastline : LocationDesirabilityConditionCountingNeighbours
    {
        public LocationDesirabilityConditionUndesirableCoastline()
        {
            desirability = -3;
            // Works together with the desirable coastline: 5 water neighbours earn +3 there and -6
            // here, netting -3.
            threshold = 3;
        }

        public override Func<Location, bool> GetFilterFunction() => (location) => { return location.baseEnvironment == BaseEnvironments.BodyOfWater; };
    }

    public class LocationDesirabilityConditionSurroundingDeserts : LocationDesirabilityConditionCountingNeighbours
    {
        public LocationDesirabilityConditionSurroundingDeserts()
        {
            desirability = -1;
            // The first desert neighbour is tolerated; 4 desert neighbours give (4 - 1) × -1 = -3.
            threshold = 1;
        }

        public override Func<Location, bool> GetFilterFunction() => (location) => { return location.baseEnvironment == BaseEnvironments.Desert; };
    }

    public class LocationDesirabilityConditionSurroundingLava : LocationDesirabilityConditionCountingNeighbours
    {
        public LocationDesirabilityConditionSurroundingLava()
        {
            desirability = -3;
            // At most 3 lava neighbours count, so this rule never scores below -9.
            maxCount = 3;
        }

        /// <summary>
        /// This filter matches lava neighbours.
        /// </summary>
        public override Func<Location, bool> GetFilterFunction() => (location) => { return location.baseEnvironment == BaseEnvironments.Lava; };
    }

    public class LocationDesirabilityConditionResourcesAtLocation : LocationDesirabilityCondition
    {
        public LocationDesirabilityConditionResourcesAtLocation() => desirability = 3;

        public override int CalculateDesirability(Location location)
        {
            // Each raw-material entry and each resource entry adds 3; e.g. 2 raw materials and 1
            // resource give 9, and a location with neither gives 0.
            return desirability * (location.RawMaterials.Count + location.resources.Count);
        }
    }

    public class LocationDesirabilityConditionDistanceToSurroundingLairs : LocationDesirabilityCondition
    {
        public LocationDesirabilityConditionDistanceToSurroundingLairs() => desirability = -1;

        public override int CalculateDesirability(Location location)
        {
            int score = 0;
            // Every lair in the world is visited, so the cost grows with the number of lairs.
            foreach (var lair in Game.Instance.world.lairs)
            {
                int distance = location.DistanceTo(lair);
                // Lairs at or beyond the far-away limit add nothing; nearer ones add a penalty
                // that grows by one for each hex closer, e.g. a lair two hexes inside the limit
                // adds -2.
                if (distance < Constants.VeryFarAwayFromLair)
                {
                    int diff = Constants.VeryFarAwayFromLair - distance;
                    score += this.desirability * diff;
                }
            }
            return score;
        }
    }
}
