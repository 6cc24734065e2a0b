/*
 * Serializable design data for one skill tier of a job: the experience it needs, the items, gifts,
 * services and gold it unlocks, and its perk text.
 */
using System;

namespace Archmage
{
    [Serializable]
    public class JobSkillTierDesignData
    {
        public int skillTierLevel;
        public int requiredExp;
        public string[] availableItems;
        /// <summary>
        /// With OptionalField, older serialized data that has no spawn pack still deserializes; the
        /// field is then left at null.
        /// </summary>
        [System.Runtime.Serialization.OptionalFieldAttribute]
        public string availableItemSpawnPack;
        public string[] availableItemGifts;
        public string[] availableServices;
        public FlexibleValue availableGold;
        public float chanceNewHireStartsAtTier;
        public string perkName;
        public string perkDescription;
    }
}
