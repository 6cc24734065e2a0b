/*
 * Shows the current job as a labelled fill bar with a gift icon. On hover it opens a tooltip for
 * the job's current skill tier. UpdateBar stores the job that the hover handlers later read.
 */
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Defiance;
using Archmage.JobTooltip;
using UnityEngine;

namespace Archmage
{
    public class JobBar : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField][GetByTag("Job Bar Panel")] private GameObject jobBarPanel;
        [SerializeField][GetByTag("Job Fill Image")] private Image fillImage;
        [SerializeField][GetByTag("Job Bar Text")] private TMP_Text jobBarText;
        [SerializeField][GetByTag("GiftIcon")] private Image giftIcon;
        private Job job;
        private TooltipJob tooltip;
        /// <summary>
        /// minFill and maxFill bound the fill shown for progress below full; a finished bar fills
        /// completely.
        /// </summary>
        [SerializeField] private float minFill; 
        [SerializeField] private float maxFill; 
         
        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            // Jobs with one tier or fewer get no tooltip, matching the bar that UpdateBar hides
            // for them.
            if(job == null || job.data.skillTiers.Length <=1)
            {
                return;
            }
            tooltip = TooltipJob.Create(job, job.GetCurrentSkillTierLevel());
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            if (tooltip != null)
                tooltip.Close();
        }

        public void UpdateBar(Job newJob)
        {
            job = newJob;

            // No job, no tiers, no key skill or a single tier hides the bar and shows only the
            // name, or "Unemployed" when there is no job.
            if (job == null || job.SkillTiers == null || job.SkillTiers.Length == 0 || job.KeySkill == Stat.None || job.data.skillTiers.Length <= 1)
            {
                jobBarText.text = job?.Name?.ToTitleCase() ?? "Unemployed";
                jobBarPanel.SetActive(false);
            }
            else
            {
                int skillLevel = job.GetSkillLevel();
                jobBarText.text = job.Name.ToTitleCase() ?? "";
                if (job.SkillTiers.Length > 1)
                {
                    jobBarText.text += $" Level {job.GetCurrentSkillTierLevel()}";
                }
                // Progress below full is scaled into the minFill to maxFill range. With 0.1 and
                // 0.9, a fill of 0.25 gives 0.1 + 0.25 × 0.8 = 0.3.
                float fill = skillLevel.ToPercent();
                float progress;
                if (fill >= 1)
                {
                    progress = 1;
                }
                else
                {
                    // Scale progress from 'minFill' to 'maxFill'
                    progress = minFill + (fill * (maxFill - minFill));
                }
                fillImage.fillAmount = progress;
                jobBarPanel.SetActive(true);
            }

            // The gift icon is set after both branches and stays hidden when there is no job.
            bool isAbleToGift = job?.IsAbleToGiveGiftToPlayer() ?? false;

            giftIcon.gameObject.SetActive(isAbleToGift);
        }
    }
}
