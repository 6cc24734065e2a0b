/*
 * Holds a spell's display data. The fixed name, description, power, upgrade level and targeting
 * flags live in SpellCastingData, and a delegate produces the costs, stat text and target cells
 * that upgrades can change.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using MagicUtility = Archmage.Utility;

namespace Archmage
{
    public class SpellCastingData
    {
        //Permanent stats not relevant to stats mods from spell upgrades
        public string name = "ERROR";
        public string description = "ERROR";
        public int powerLevel = 1;
        public int upgradeLevel;
        public bool canCastOnSelf = false;
        public bool canCastOnWorld = false;
        public Sprite icon;

        /// <summary>
        /// Builds the changeable data on request from two integers; their meaning is set by whoever
        /// assigns the delegate.
        /// </summary>
        public Func<int, int, SpellCastingDataDynamic> dynamicDataGetter;
    }

    public class SpellCastingDataDynamic
    {
        // Stats affected by spell upgrades
        public int araCost;
        public int apCost;

        public string normalStats = "ERROR";
        public string expandedStats = "ERROR";

        public List<Vector3Int> targets;
    }
}
