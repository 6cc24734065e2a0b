/*
 * Wraps a single GridSpot in a new one-element List<GridSpot>, declared as a GridSpot to
 * List<GridSpot> conversion; each call builds a fresh list, so changing it affects no other
 * caller.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Archmage.Combat
{
    public class BattleSpotToListBattleSpot : TypeConverter
    {
        public BattleSpotToListBattleSpot() : base()
        {
            typeIn = typeof(GridSpot);
            typeOut = typeof(List<GridSpot>);
        }
        public override object Convert(object input)
        {
            GridSpot battleSpot = input as GridSpot;
            return new List<GridSpot>() { battleSpot };
        }
    }
}
