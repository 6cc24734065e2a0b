/*
 * Shows a tooltip for one job's skill tiers. Create instantiates the tooltip prefab under the
 * shared window container and then calls Initialize. Initialize fills the title and the current
 * tier from job.GetSkillTierData(currentLevel). It then either fills the next tier's level, perk
 * and progress, or hides those parts when currentLevel + 1 has no tier data. Close destroys the
 * whole tooltip object.
 */
using Archmage.GameSaveSystems;
using Archmage.UI;
using Defiance;
using TMPro;
using UnityEngine;

namespace Archmage.JobTooltip
{
    public class TooltipJob : MonoBehaviour
    {
        [SerializeField, GetByTag("TextTitle")] private TMP_Text tmpTextTitle;
        [SerializeField, GetByTag("CurrentTierLevel")] private TMP_Text textCurrentTierLevel;
        [SerializeField, GetByTag("Progress Text")] private TMP_Text textProgress;
        [SerializeField, GetByTag("CurrentPerkName")] private TMP_Text textCurrentPerkName;
        [SerializeField, GetByTag("CurrentPerkDescription")] private TMP_Text textCurrentPerkDescription;
        [SerializeField, GetByTag("NextTier")] private GameObject nextTier;
        [SerializeField, GetByTag("NextTierLevel")] private TMP_Text textNextTierLevel;
        [SerializeField, GetByTag("NextPerkName")] private TMP_Text textNextPerkName;
        [SerializeField, GetByTag("NextPerkDescription")] private TMP_Text textNextPerkDescription;

        /// <summary>
        /// currentTier is read without a null check, so the job must have tier data for
        /// currentLevel; only the tier at currentLevel + 1 may be missing.
        /// </summary>
        public void Initialize(Job job, int currentLevel)
        {
            var currentTier = job.GetSkillTierData(currentLevel);
            var nextLevelTier = job.GetSkillTierData(currentLevel + 1);

            tmpTextTitle.text = job.Name.ToTitleCase();
            textCurrentTierLevel.text = string.Format("Level {0}", currentTier.skillTierLevel);
            textCurrentPerkName.text = currentTier.perkName;
            textCurrentPerkDescription.text = currentTier.perkDescription;

            // With no next tier, both the next-tier block and the progress line are switched off,
            // since neither has anything to show.
            if (nextLevelTier == null)
            {
                nextTier.SetActive(false);
                textProgress.gameObject.SetActive(false);
            }
            else
            {
                // Progress pairs the job's current skill level with the next tier's required
                // experience: next tier 3, skill level 40 and requiredExp 50 give "Level 3 at
                // 40/50".
                textProgress.text = string.Format("Level {0} at {1}/{2}", nextLevelTier.skillTierLevel, job.GetSkillLevel(), nextLevelTier.requiredExp);
                textNextTierLevel.text = string.Format("Level {0}", nextLevelTier.skillTierLevel);
                textNextPerkName.text = nextLevelTier.perkName;
                textNextPerkDescription.text = nextLevelTier.perkDescription;
            }
        }

        public void Close()
        {
            Destroy(gameObject);
        }

        public static TooltipJob Create(Job job, int currentLevel)
        {
            // The tooltip is parented to the window container, not to a caller-supplied transform,
            // so callers pass only the job and level.
            var panel = ResourceLoader.GetPrefabInstance<TooltipJob>(WindowContainer.Get(), "UI/JobTooltip/TooltipJob");
            panel.Initialize(job, currentLevel);
            return panel;
        }
    }
}
