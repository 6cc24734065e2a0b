/*
 * An abstract room feature that fills named regions of anchor points with child features and then
 * lets those children fill their own. Subclasses build regions through the protected setters,
 * which create a phantom region on first use. FillAnchoredPoints, the top-level entry, and
 * RecursivelyFillAnchorPoints fill every region before descending into children. Each region draws
 * its options from FillableOptionsCache by regionID, and FillSlot clones an option, positions it
 * through the parent rotation chain and records its region. Regions are saved and restored through
 * the nested data row.
 */
using Defiance;
using System;
using System.Collections.Generic;
using System.Linq;
using Defiance.SaveSystem;

namespace Archmage {
    public abstract class FillableRoomFeatureDungeon : RoomFeatureDungeon {

        /// <summary>
        /// Keyed by region name. Each region's regionID must be an ID returned by
        /// FillableOptionsCache.RegisterTags before filling, since options are looked up by it.
        /// </summary>
        private Dictionary<string, FillableRegion> regions;

        [ForSerializationOnly]
        protected FillableRoomFeatureDungeon() { }
        public FillableRoomFeatureDungeon(string path, RoomFeatureType type) : base(path, type) {
            regions = new Dictionary<string, FillableRegion>();
        }

        private void AddNewRegionIfItDidntAlreadyExist(string region) {
            if (!regions.ContainsKey(region)) {
                regions.Add(region, new FillableRegion(region, true));
            }
        }
        protected void AddAnchorPoint(string region, params DTransform[] anchorPoints) {
            AddNewRegionIfItDidntAlreadyExist(region);
            foreach (DTransform anchorPoint in anchorPoints) {
                // Anchors already in the region's list are skipped.
                if (!regions[region].anchorPoints.Contains(anchorPoint)) {
                    regions[region].anchorPoints.Add(anchorPoint);
                }
            }
        }

        protected void AddRegionID(string region, int id) {
            AddNewRegionIfItDidntAlreadyExist(region);
            regions[region].regionID = id;
        }

        protected void AddRegionDensity(string region, float density) {
            AddNewRegionIfItDidntAlreadyExist(region);
            regions[region].density = density;
        }

        protected void SetRegionRecursionLimits(string region, int maxDepth, bool ignoreParentDepth) {
            AddNewRegionIfItDidntAlreadyExist(region);
            regions[region].recursionLimit = maxDepth;
            regions[region].ignoreParentRecursionLimit = ignoreParentDepth;
        }

        protected void MarkRegionAsPhantom(string region, bool isPhantom) {
            AddNewRegionIfItDidntAlreadyExist(region);
            regions[region].isPhantom = isPhantom;
        }

        protected void RegisterObjectTweakingMethod(string region, Action<RoomFeatureDungeon> method) {
            AddNewRegionIfItDidntAlreadyExist(region);
            regions[region].TweakObject = method;
        }

        protected void RequireRegionToProvideAtLeastOneSlot(string region) {
            // Unlike the other setters this does not create the region, so it throws
            // KeyNotFoundException unless the region was added first.
            regions[region].atLeastOne = true;
        }

        protected List<FillableRegion> GetFillableRegions() {
            return regions.Values.ToList();
        }

        protected void ResetRegions() {
            regions = new Dictionary<string, FillableRegion>();
        }

        public override void FillAnchoredPoints(Random random, DungeonRoomModel model) {
            // A top-level fill expects no children. Stray ones are logged and cleared so this fill
            // does not stack on an earlier one.
            if (children.Any()) {
                DLogger.Error(546, $"{this} wasn't expected to have children. Has {children.Count}.", ProcessTag.NoMessage);
                ResetChildren(model);
            }
            foreach (string region in regions.Keys) {
                List<RoomFeatureDungeon> options = DetermineAvailableOptions(model, region);
                FillOpenSlots(random, options, model, region);
            }
            // Children are recursed only after all regions are filled. Each child starts at depth
            // 1 under its own region's recursionLimit, found through the anchorRegion set in
            // FillSlot.
            foreach(RoomFeatureDungeon child in children) {
                FillableRegion parentRegion = regions[child.anchorRegion];
                child.RecursivelyFillAnchorPoints(random, model, parentRegion.recursionLimit, 1);
            }
        }

        public override void RecursivelyFillAnchorPoints(Random random, DungeonRoomModel model, int maxDepth = 10, int depth = 0) {
            // With maxDepth 10, calls at depths 1 through 10 fill, and depth 11 stops.
            if (depth > maxDepth) {
                return;
            }
            // Clears children from any previous fill so refilling replaces rather than adds.
            ResetChildren(model);
            foreach (string region in regions.Keys) {
                List<RoomFeatureDungeon> options = DetermineAvailableOptions(model, region);
                FillOpenSlots(random, options, model, region);
            }
            foreach(RoomFeatureDungeon child in children) {
                FillableRegion parentRegion = regions[child.anchorRegion];
                // An ignoring region restarts its children at depth 1 with its own limit.
                // Otherwise children inherit this call's maxDepth one level deeper.
                if (parentRegion.ignoreParentRecursionLimit) {
                    child.RecursivelyFillAnchorPoints(random, model, parentRegion.recursionLimit, 1);
                } else {
                    child.RecursivelyFillAnchorPoints(random, model, maxDepth, depth + 1);
                }
            }
        }

        private List<RoomFeatureDungeon> DetermineAvailableOptions(DungeonRoomModel model, string region) {
            return FillableOptionsCache.Instance.GetOptionsFor(regions[region].regionID, model.RoomType, model.Race);
        }

        private void FillOpenSlots(Random random, List<RoomFeatureDungeon> options, DungeonRoomModel model, string region) {
            bool placedOne = false;
            // With no options nothing is placed, and atLeastOne is not enforced.
            if (options.Count > 0) {
                if (regions[region].atLeastOne) {
                    requireChildrenToBePlaced = true;
                }
                foreach(DTransform anchor in regions[region].anchorPoints) {
                    // Each anchor is filled independently when a d100 roll divided by 100 is at or
                    // below density.
                    if ((utility.d100(random) / 100f) <= regions[region].density) {
                        FillSlot(random, region, options, anchor, model);
                        placedOne = true;
                    }
                }
                // If every roll failed, one random anchor is filled so the region still provides a
                // slot.
                if (regions[region].atLeastOne && !placedOne) {
                    DTransform anchor = utility.ChooseOne(random, regions[region].anchorPoints);
                    FillSlot(random, region, options, anchor, model);
                    placedOne = true;
                }
            }
        }

        private void FillSlot(Random random, string region, List<RoomFeatureDungeon> options, DTransform anchor, DungeonRoomModel model) {
            RoomFeatureDungeon option = utility.ChooseOne(random, options);
            RoomFeatureDungeon child = option.CreateNewInstanceFrom(random);
            AddChild(child, anchor);
            // The child's symbol is the lowercased first letter of this parent's name, not the
            // child's.
            child.symbol = GetName().ToLower().First();
            // The child is phantom if either the region or the chosen option is phantom.
            child.isPhantom = regions[region].isPhantom || child.isPhantom;
            child.GetReadyForPlacement(model);
            child.anchorRegion = region;
            if (regions[region].TweakObject != null) {
                regions[region].TweakObject(child);
            }
            float thisYRot = this.worldTransform.rotation.y;
            // When the parent's own Y rotation is nearer 90 or 270 than 0 or 180 degrees, |sin|
            // exceeds |cos| and the footprint's x and z sizes are swapped. For example, 90° swaps
            // them and 30° does not.
            if (UnityEngine.Mathf.Abs(UnityEngine.Mathf.Sin(thisYRot * UnityEngine.Mathf.Deg2Rad)) > UnityEngine.Mathf.Abs(UnityEngine.Mathf.Cos(thisYRot * UnityEngine.Mathf.Deg2Rad))) {
                int tempx = child.sizex;
                child.sizex = child.sizez;
                child.sizez = tempx;
            }
            DV3 structureCoordinates = ToWorldCoordinates(GetPosition(), model);
            DV3 chcoordinates = anchor.position;
            float totalRotation = 0;
            RoomFeatureDungeon current = this;
            // Sums the Y rotations of this feature and all its ancestors, so the anchor offset is
            // turned by the full accumulated rotation.
            while(current != null) {
                totalRotation += current.worldTransform.rotation.y;
                current = current.parent;
            }

            DV3 finalpos = CalculateTransformedChildPosition(chcoordinates, totalRotation, structureCoordinates);
            finalpos = ToMapCoordinates(finalpos, model);

            child.x = finalpos.x;
            child.y = finalpos.y;
            child.z = finalpos.z;

            AssignMapCoordinates(finalpos, child, model);
            DunGen.debug.FilledSlot(region, this, child);
        }

        public DV3 CalculateTransformedChildPosition(DV3 childOffset, float parentRotation, DV3 parentPosition)
        {
            float theta = UnityEngine.Mathf.Atan2(childOffset.z, childOffset.x);
            float d = childOffset.x / UnityEngine.Mathf.Cos(theta);
            // Near x = 0, cos(theta) is near zero and x/cos is unreliable, so the distance is
            // taken from z instead.
            if (UnityEngine.Mathf.Abs(childOffset.x) <= 0.0001f) {
                d = childOffset.z;
            }
            // Distance is made non-negative because the direction is already carried by theta.
            d = UnityEngine.Mathf.Abs(d);
            float newTheta = theta - parentRotation * UnityEngine.Mathf.Deg2Rad;
            float newX = d * UnityEngine.Mathf.Cos(newTheta) + parentPosition.x;
            float newZ = d * UnityEngine.Mathf.Sin(newTheta) + parentPosition.z;
            float newY = childOffset.y + parentPosition.y;
            return new DV3(newX, newY, newZ);
        }

        public override ulong CreateDataRow()
        {
            // A feature already written during this save returns its existing row ID, so a feature
            // reached twice is stored once.
            if (GameSaveSystem.visitedObjects.ContainsKey(this)) {
                return GameSaveSystem.visitedObjects[this];
            }
            var row = new AbstractFillableRoomDataRow();
            GameSaveSystem.SaveRow(row, this);
            row.SetDungeonRoomFeatureRow(this);
            return row.id;
        }

        public class AbstractFillableRoomDataRow : RoomFeatureDungeonDataRow
        {
            /// <summary>
            /// Holds the feature's region dictionary by reference when saving and hands that same
            /// dictionary back to the feature on load.
            /// </summary>
            private Dictionary<string, FillableRegion> regions;

            public AbstractFillableRoomDataRow()
            {
                id = GameSaveSystem.GetNextId();
                rowType = typeof(AbstractFillableRoomDataRow).ToString();
            }

            public override void SetDungeonRoomFeatureRow(RoomFeatureDungeon roomFeatureDungeon)
            {
                base.SetDungeonRoomFeatureRow(roomFeatureDungeon);
                var realThing = (FillableRoomFeatureDungeon)roomFeatureDungeon;
                regions = realThing.regions;
            }

            public override void SetDungeonRoomFeature(RoomFeatureDungeon roomFeatureDungeon)
            {
                base.SetDungeonRoomFeature(roomFeatureDungeon);
                var realThing = (FillableRoomFeatureDungeon)roomFeatureDungeon;
                realThing.regions = regions;
            }
        }
    }
}
