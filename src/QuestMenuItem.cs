/*
 * A selectable quest menu entry. IsAvailable gates it on prior use and prerequisites, and IsActive
 * gates it on active conditions. Select takes one of three paths. With no skill check it runs the
 * success effects directly. A hidden check resolves at once. A shown check opens a card skill
 * check, whose roll returns through CompleteSkillCheck and then through a result card whose close
 * calls OnCompleteFinal, which runs the success or failure effects against the quest.
 */
using Defiance;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Archmage
{
    public class QuestMenuItem
    {
        public string name;
        public string tooltip;
        public string tooltipFailure;
        public bool isRepeatable;

        public List<QuestCondition> prereqs = new List<QuestCondition>();
        public List<QuestCondition> activeConditions = new List<QuestCondition>();

        public SkillCheck skillCheck;
        public List<QuestEffect> effectsSuccess = new List<QuestEffect>();
        public List<QuestEffect> effectsFailure = new List<QuestEffect>();

        public Quest quest;

        bool hasOccurred;

        public bool IsAvailable(Quest quest)
        {
            // Once a non-repeatable item has been selected it is unavailable. With an empty
            // prereqs list, All returns true.
            if (hasOccurred && !isRepeatable)
            {
                return false;
            }
            return prereqs.All(x => x.IsMet(this, quest));
        }

        public bool IsActive(Quest quest)
        {
            // A null or empty condition list counts as active.
            if (activeConditions == null || activeConditions.None()) return true;
            return activeConditions.All(x => x.IsMet(this, quest));
        }

        public void Select(object payload, Quest quest)
        {
            this.quest = quest;
            if (skillCheck == null)
            {
                // With no skill check the result passed is null, so any override of OnSuccess must
                // accept null.
                OnSuccess(null);
            }
            else if (!skillCheck.showSkillCheck)
            {
                var result = skillCheck.Perform();
                OnCompleteFinal(result);
            }
            else
            {
                EventCardManager.CardSkillCheck(skillCheck.stat, (int)skillCheck.difficulty, CompleteSkillCheck);
            }
            // This is set as soon as selection starts, even while a shown skill check is still
            // pending.
            hasOccurred = true;
        }

        public string GetTooltip()
        {
            var result = new StringBuilder();
            result.Append(tooltip);
            if (skillCheck != null)
            {
                // A skill check replaces the plain tooltip with the title plus stat and
                // difficulty. The success and failure lines are added only when their text is
                // non-empty.
                result.Clear();
                result.Append(Tag.Title(name));
                result.Append(string.Format("\n<style=skill>{0} Skill: {1}</style>", skillCheck.stat, skillCheck.difficulty));
                if (!tooltip.IsEmpty())
                {
                    result.Append("\n<style=success>Success:</style> " + tooltip);
                }
                if (!tooltipFailure.IsEmpty())
                {
                    result.Append("\n<style=fail>Failure:</style> " + tooltipFailure);
                }
            }
            return result.ToString();
        }

        void CompleteSkillCheck(int roll)
        {
            var result = skillCheck.Perform(roll);
            string header = "Success!";
            if (result.Fail)
            {
                header = "Fail";
            }
            // The result travels as the card's payload and reaches OnCompleteFinal when the card
            // is closed.
            EventCardManager.QueueEventCard(new EventCardData(header, skillCheck.GetCardImage(), "", EventCardAction.None, null, "", true, result.resultString, result.total.ToString(), result.resultLabels, result.DisplayDifficulty, null)
            {
                onClose = OnCompleteFinal,
                payload = result
            });
        }

        void OnCompleteFinal(object payload)
        {
            // Both callers pass the skill check result: Select passes it directly, and the result
            // card passes it as its payload.
            SkillTestResult result = (SkillTestResult)payload;
            if (result.Success)
            {
                OnSuccess(result);
            }
            else
            {
                OnFail(result);
            }
        }

        protected virtual void OnSuccess(SkillTestResult result)
        {
            foreach (var e in effectsSuccess)
            {
                e.Execute(quest);
            }
        }

        protected virtual void OnFail(SkillTestResult result)
        {
            foreach (var e in effectsFailure)
            {
                e.Execute(quest);
            }
        }
    }

}
