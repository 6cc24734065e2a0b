/*
 * Holds per-region placement settings that are edited in the Unity inspector, and answers lookups
 * by region name. The serialized list becomes a dictionary keyed by upper-cased region name the
 * first time Regions is read. Every lookup method therefore expects the upper-case name, and the
 * dictionary indexer throws KeyNotFoundException for any other. GetRegionID registers the region's
 * tag filters with FillableOptionsCache and returns the id that call gives back. Fudge applies
 * random position and rotation offsets to a RoomFeatureDungeon, but only for bounds that differ.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class AnchorRegionDefinition : MonoBehaviour
    {
        /// <summary>
        /// Lazily built view of the regions list. It stays null until Regions is first read, so
        /// later edits to the list are not seen unless the setter replaces or clears it.
        /// </summary>
        private Dictionary<string, RegionTagMapping> _regions;
        /// <summary>
        /// One inspector row of settings for a single named region; the tooltips describe how
        /// placement code is meant to read each field.
        /// </summary>
        [Serializable]
        public class RegionTagMapping
        {
            [Tooltip("For a room feature to qualify it must have at least one of the allowable tags. If you need to ensure that multiple tags are present add a comma separated tag i.e. small,vial rather than as two separate tags.")]
            public string[] allowableTags;
            [Tooltip("For a room feature to qualify NONE of the following prohibited tags can be associated with the room feature.")]
            public string[] prohibitedTags;

            [Tooltip("If checked, only one slot will be used from this region. Common usecase would be to have multiple overlapping anchor points to choose from to fine-tune variation.")]
            public bool unique;
            [Tooltip("If this is checked the room feature won't place if at least one slot in this region can be placed. Useful for doors with torches.")]
            public bool requireAtLeastOne;
            [Tooltip("Default density is 0.75 unless this is checked.")]
            public bool useCustomDensity;
            [Tooltip("USE WITH GREAT CARE! This resets the recursion to begin again from the child region. Necessary to allow finetuning of child constraints, but needs to be paired with child options that respect parent recursion, otherwise infinite recursion is possible.")]
            public bool ignoreParentRecursion;
            [Tooltip("This is both the name for this region, but more importantly the case-sensitive name used to determine which anchor-points under the gameobject are meant for this region. To add an anchor point, add an empty GO with this as the name and the anchor tag added.")]
            public string region = "";
            [Tooltip("If checked, child objects won't check for collisions and rely on the designers placement to ensure things work properly.")]
            public bool isPhantom = true;
            [Tooltip("The given density isn't guaranteed but higher densities should correlate with more of the slots being filled. If you have 10 slots for coffee mugs and a density of 0.40, ideally 4 or so slots would be occupied.")]
            public float customDensity = 0.75f;

            [Tooltip("Specifies how far we allow the recursive filling of child objects. Most objects will dead-end quickly with objects without child nodes, but this can be used to fine-tune how high stacking bookshelves is allowed.")]
            public int recursionLimit = 10;
            
            [Tooltip(
                "Rotation is applied after placement and is a tool to vary preset placement. Will be randomly picked between min and max values set here.")]
            public Vector3 minRotation = Vector3.zero;
            [Tooltip(
                "Rotation is applied after placement and is a tool to vary preset placement. Will be randomly picked between min and max values set here.")]
            public Vector3 maxRotation = Vector3.zero;

            [Tooltip(
                "If min/max position is defined, the object won't be placed exactly at the anchor points position, but with a little random positional offset as defined by these bounds.")]
            public Vector3 minPosition = Vector3.zero;
            [Tooltip(
                "If min/max position is defined, the object won't be placed exactly at the anchor points position, but with a little random positional offset as defined by these bounds.")]
            public Vector3 maxPosition = Vector3.zero;
        }
        /// <summary>
        /// Source data for the dictionary. Two entries whose names match after upper-casing make
        /// the dictionary build throw ArgumentException from Add.
        /// </summary>
        [SerializeField]
        private List<RegionTagMapping> regions = new List<RegionTagMapping>();

        public Dictionary<string, RegionTagMapping> Regions
        {
            get
            {
                // Built once on first access; later reads return the same dictionary.
                if (_regions == null)
                {
                    _regions = new Dictionary<string, RegionTagMapping>();
                    foreach (var r in regions)
                    {
                        // Names are compared against their upper-case form, so "shelf" is logged
                        // here and then stored under "SHELF".
                        if (r.region != r.region.ToUpper())
                            Debug.LogFormat("WARNING: {0} contains lower-case region name {1}. Converted internally, make sure that the anchor points GO's are named to match the region id: {2}.", gameObject.name, r.region, r.region.ToUpper());
                        // Add rejects duplicate keys, so "Shelf" and "SHELF" cannot both be
                        // listed.
                        _regions.Add(r.region.ToUpper(), r);
                    }
                }

                return _regions;
            }
            // Replaces the cache wholesale; assigning null makes the next read rebuild it from the
            // serialized list.
            set => _regions = value;
        }

        public List<string> GetRegionTags()
        {
            // Returns a new list of the upper-cased region names currently in the dictionary.
            return Regions.Keys.ToList();
        }

        /// <summary>
        /// regionName must already be upper-case to match a key. The region's allowable and
        /// prohibited tag arrays are passed together to RegisterTags, and its return value is the
        /// id.
        /// </summary>
        public int GetRegionID(string regionName)
        {
            var regionMap = Regions[regionName];
            return FillableOptionsCache.Instance.RegisterTags(regionMap.allowableTags, regionMap.prohibitedTags);
        }

        public float GetRegionDensity(string regionName)
        {
            // Region density is 0.75 unless useCustomDensity is set; customDensity alone has no
            // effect.
            float density = 0.75f;
            if (Regions[regionName].useCustomDensity) return Regions[regionName].customDensity;

            return density;
        }

        /// <summary>
        /// Per-region cap taken straight from the inspector; the default is 10.
        /// </summary>
        public int GetRegionRecursionMax(string region)
        {
            return Regions[region].recursionLimit;
        }

        public bool IsRegionIgnoringParentRecursion(string region)
        {
            return Regions[region].ignoreParentRecursion;
        }

        public bool IsUnique(string region)
        {
            return Regions[region].unique;
        }

        public bool IsRequiringAtLeastOne(string region)
        {
            return Regions[region].requireAtLeastOne;
        }

        public bool IsPhantom(string region)
        {
            return Regions[region].isPhantom;
        }

        /// <summary>
        /// Position and rotation are fudged independently, each only when its min and max bounds
        /// differ. With both bounds left at Vector3.zero nothing changes. random and precision are
        /// passed through to the RoomFeatureDungeon methods unchanged.
        /// </summary>
        public void Fudge(System.Random random, string regionName, RoomFeatureDungeon rf, int precision = 1000)
        {
            var regionMap = Regions[regionName];

            // Unity's Vector3 comparison is approximate, so bounds that differ only by a tiny
            // amount count as equal and skip the offset.
            if (regionMap.minPosition != regionMap.maxPosition)
                rf.FudgeLocation(random, regionMap.minPosition, regionMap.maxPosition, precision);

            if (regionMap.minRotation != regionMap.maxRotation)
                rf.FudgeRotation(random, regionMap.minRotation, regionMap.maxRotation, precision);
        }
    }

}
