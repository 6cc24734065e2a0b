/*
 * Holds the serialized action point settings for combat. Init stores the given object in the
 * static instance and replaces any earlier one; nothing here checks the values.
 */
using UnityEngine;

namespace Archmage.Combat
{
    [System.Serializable]
    public class APData
    {
        [SerializeField] public int startingAP;
        [SerializeField] public int increasePerRound;
        [SerializeField] public int maxAP;
        [SerializeField] public int maxBonusAP;

        public static APData instance;

        public static void Init(APData data)
        {
            instance = data;
        }

        public APData()
        {
        }
    }
}
