/*
 * Holds the serialized Ara settings for combat. Init stores the given object in the static
 * instance and replaces any earlier one, with no checks on the values.
 */
using UnityEngine;

namespace Archmage.Combat
{
    [System.Serializable]
    public class AraData
    {
        [SerializeField] public int startingAra;
        [SerializeField] public int araGain;
        [SerializeField] public int maxAraGain;
        [SerializeField] public int maxAra;

        public static AraData instance;

        public static void Init(AraData data)
        {
            instance = data;
        }

        public AraData() { }
    }
}
