/*
 * Holds a single lazily created shared instance exposing two fixed bribe costs for a conclave
 * chapter head, one local and one general.
 */
using Defiance;
using UnityEngine;

namespace Archmage
{
    public class GlobalData
    {
        private static GlobalData instance;
        public static GlobalData Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GlobalData();
                }
                return instance;
            }
        }
        public readonly int ConclaveChapterHeadBribeLocalCost = 400;
        public readonly int ConclaveChapterHeadBribeCost = 1500;
    }
}
