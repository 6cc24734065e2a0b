/*
 * Serialized player legacy data: just a list of integer legacy activity ids, saved as part of
 * LegacyManager.
 */
using System;
using System.Collections.Generic;
using Defiance;
using UnityEngine;

namespace Archmage.Legacy
{
    [Serializable]
    public class PlayerLegacy
    {
        #region Serialized
        
        [SerializeField] public List<int> legacyActivityIds = new List<int>();

        #endregion
    }
}
