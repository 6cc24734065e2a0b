/*
 * Holds a single shared static value, lastLayoutGuid.
 */
namespace Archmage.Combat
{
using System;
using System.Net.Cache;
using UnityEngine;
using UnityEngine.Tilemaps;
using Random = UnityEngine.Random;

    public class BattleMaster
    {
        public static string lastLayoutGuid;
    }
}
