/*
 * Serializable pair of a reward type name and its integer weighting.
 */
using UnityEngine;

namespace Archmage
{
    [System.Serializable]
    public class ExperimentEventData
    {
        [SerializeField]
        public string rewardType;
        [SerializeField]
        public int weighting;
    }
}
