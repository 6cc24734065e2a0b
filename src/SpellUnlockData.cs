namespace Archmage
{
    /// <summary>
    /// Serialized so the unlock entry can be edited and stored as data.
    /// </summary>
    [System.Serializable]
    public class SpellUnlockData
    {
        /// <summary>
        /// Provides a weight for the likelihood of receiving an activity that unlocks this spell
        /// in comparison to another.
        ///
        /// For an example, if we have this weighted table:
        /// - alpha1 - 1
        /// - alpha2 - 2
        ///
        /// The probability of unlocking spell alpha2 is 2/3.
        /// </summary>
        [UnityEngine.SerializeField] public int activityUnlockWeighting;
        /// <summary>
        /// Both strings default to empty rather than null so unset serialized fields stay non-null.
        /// </summary>
        [UnityEngine.SerializeField] public string name = "";
        [UnityEngine.SerializeField] public string spellGuid = "";
    }
}
