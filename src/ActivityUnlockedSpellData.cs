using Archmage;
using UnityEngine;

namespace Archmage
{
    [System.Serializable]
    public class ActivityUnlockedSpellData
    {
        /// <summary>
        /// This must be an identical match to Spell > SpellSchool
        /// </summary>
        [SerializeField] public string unlockSpellSchool = "";

        /// <summary>
        /// Empty by default; each field is set per activity in data.
        /// </summary>
        [SerializeField] public string spellGuid = "";

        /// <summary>
        /// Level required before this activity can unlock the spell; zero means no requirement.
        /// </summary>
        [SerializeField] public int unlockLevelRequisite = 0;
        [SerializeField] public int activityUnlockWeighting = 0;
    }
}
