/*
 * Holds the placement settings of one named region of a fillable feature. These are its
 * options-cache ID, depth limit, per-anchor fill chance, required-slot and phantom flags, anchor
 * points, and a callback applied to each placed child.
 */
using System;
using Defiance;
using System.Collections.Generic;

namespace Archmage {
    public class FillableRegion {
        public string name;
        public int regionID = -1;
        public int recursionLimit = 10;
        public bool ignoreParentRecursionLimit = false;
        public float density = 0.75f;
        public bool atLeastOne = false;
        public bool isPhantom = false;
        public List<DTransform> anchorPoints;
        public Action<RoomFeatureDungeon> TweakObject;

        public FillableRegion(string name, bool isPhantom = true) {
            this.name = name;
            anchorPoints = new List<DTransform>();
            this.isPhantom = isPhantom;
        }
    }
}
