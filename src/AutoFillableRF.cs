/*
 * Builds a fillable room feature whose regions are read from an AnchorRegionDefinition component
 * on a prefab loaded from a Resources path. The constructor stores the prefab path and symbol.
 * Unless the application is loading, it then reads each region tag's ID, density, recursion
 * limits, tweak callback, minimum-slot rule and phantom flag. Child transforms named after a tag
 * become anchor points, and a unique region keeps just one of its candidate transforms, chosen at
 * random. Saving goes through the nested DataRow, whose Extract builds an empty instance and hands
 * it to SetDungeonRoomFeature.
 */
using Defiance;
using Defiance.SaveSystem;
using System;
using System.Collections.Generic;

namespace Archmage
{
    public class AutoFillableRF : FillableRoomFeatureDungeon
    {
        [ForSerializationOnly]
        protected AutoFillableRF() {}
        public AutoFillableRF(Random random, string path, RoomFeatureType type = RoomFeatureType.Prop, char symbol = 'a') : base(path, type)
        {
            this.prefab = path;
            this.symbol = symbol;

            // While the application is loading, the prefab is not read here, so no regions or
            // anchor points are registered by this constructor.
            if (ApplicationMaster.isLoading) return;

            ExtractRegionDataFromComponent(random, path);
        }

        protected void ExtractRegionDataFromComponent(Random random, string path)
        {
            var roomFeatureComponent = UnityEngine.Resources.Load<UnityEngine.Transform>(path);
            // A missing asset or a missing AnchorRegionDefinition logs a message and returns,
            // leaving the feature with no regions at all.
            if (roomFeatureComponent == null)
            {
                UnityEngine.Debug.Log("ERROR: Can't find the asset at " + path);
                return;
            }
            var anchorDef = roomFeatureComponent.GetComponent<AnchorRegionDefinition>();
            if (anchorDef == null)
            {
                UnityEngine.Debug.Log("Can't find the region definition component on the asset at " + path);
                return;
            }
            List<string> regionTags = anchorDef.GetRegionTags();
            foreach (string region in regionTags)
            {
                AddRegionID(region, anchorDef.GetRegionID(region));
                AddRegionDensity(region, anchorDef.GetRegionDensity(region));
                SetRegionRecursionLimits(region, anchorDef.GetRegionRecursionMax(region), anchorDef.IsRegionIgnoringParentRecursion(region));
                // The lambda captures both this Random and the loop's region string, so later
                // tweaks of this region draw from the same Random passed to the constructor.
                RegisterObjectTweakingMethod(region, (roomFeature) => anchorDef.Fudge(random, region, roomFeature, 1000));
                if (anchorDef.IsRequiringAtLeastOne(region)) RequireRegionToProvideAtLeastOneSlot(region);
                MarkRegionAsPhantom(region, anchorDef.IsPhantom(region));
            }
            var regionsUsed = new Dictionary<string, List<DTransform>>();
            // Only unique tags get a list here, and Dictionary.Add throws if the same unique tag
            // appears twice in regionTags.
            foreach (string s in regionTags) if (anchorDef.IsUnique(s)) regionsUsed.Add(s, new List<DTransform>());

            // GetComponentsInChildren includes the root transform itself and skips inactive
            // children, and names must match a tag exactly.
            foreach (UnityEngine.Transform child in roomFeatureComponent.GetComponentsInChildren<UnityEngine.Transform>())
            {
                if (regionTags.Contains(child.name))
                {
                    if (anchorDef.IsUnique(child.name)) regionsUsed[child.name].Add(DTransform.CreateFrom(child));
                    else AddAnchorPoint(child.name, DTransform.CreateFrom(child));
                }
            }
            // Each unique region gets one anchor picked from its collected transforms, so three
            // children named after a unique tag yield a single anchor.
            foreach (string s in regionsUsed.Keys) AddAnchorPoint(s, regionsUsed[s].ChooseOne(random));
        }
        public override ulong CreateDataRow()
        {
            // visitedObjects maps objects already written in this save to their row id, so a
            // feature reached twice is stored once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) return GameSaveSystem.visitedObjects[this];
            var row = new DataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetDungeonRoomFeatureRow(this);
            return row.id;
        }
        public class DataRow : AbstractFillableRoomDataRow
        {
            public DataRow()
            {
                // rowType holds the nested type's full name, for example
                // "Archmage.AutoFillableRF+DataRow".
                this.id = GameSaveSystem.GetNextId();
                this.rowType = typeof(DataRow).ToString();
            }
            public override ISaveable Extract()
            {
                // The serialization-only constructor skips prefab loading, and
                // SetDungeonRoomFeature then copies the stored row fields onto the new object.
                var result = new AutoFillableRF();
                SetDungeonRoomFeature(result);
                return result;
            }
        }
    }

}
