/*
 * Reads a weapon's settings from its template. Display and item data such as name, icon, hit
 * sound, type, skill, slot, quality, weight and gold range are read without a context. Damage
 * rolls, costs, bonus tooltip lines, acquire action and quality rolls are evaluated against the
 * weapon's Context. Validate requires only the guid, name, icon and hit sound.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    [System.Serializable]
    public class WeaponTemplate : TemplateWithEvaluatesAndTriggers
    {
        #region visualProperties

        public string Guid()
        {
            return GetTemplateValue<string>("Guid");
        }

        public string Name()
        {
            return GetTemplateValue<string>("Name");
        }

        public string Icon()
        {
            return GetTemplateValue<string>("Icon");
        }

        public string HitSFX()
        {
            return GetTemplateValue<string>("HitSFX");
        }

        #endregion

        public string WeaponType()
        {
            return GetTemplateValue<string>("WeaponType");
        }

        //what is the appropriate skill for this weapon?
        public Stat WeaponSkill()
        {
            return GetTemplateValue<Stat>("WeaponSkill");
        }

        public Slot Slot()
        {
            return GetTemplateValue<Slot>("Slot");
        }

        public string Quality()
        {
            return GetTemplateValue<string>("Quality");
        }

        /// <summary>
        /// A template with no TwoHanded entry returns false.
        /// </summary>
        public bool TwoHanded()
        {
            return GetTemplateValueOrDefault("TwoHanded", false);
        }

        public int SelectionWeight()
        {
            return GetTemplateValue<int>("SelectionWeight");
        }

        public int MinimumGoldValue()
        {
            return GetTemplateValue<int>("MinimumGoldValue");
        }

        public int MaximumGoldValue()
        {
            return GetTemplateValue<int>("MaximumGoldValue");
        }

        /// <summary>
        /// Each bonus line falls back to an empty string, so an unset line yields "" rather than
        /// null.
        /// </summary>
        public string BonusTooltipLine1(Context context)
        {
            return GetInstanceValueOrDefault<string>("BonusTooltipLine1", "", context);
        }

        public string BonusTooltipLine2(Context context)
        {
            return GetInstanceValueOrDefault<string>("BonusTooltipLine2", "", context);
        }

        public string BonusTooltipLine3(Context context)
        {
            return GetInstanceValueOrDefault<string>("BonusTooltipLine3", "", context);
        }

        /// <summary>
        /// Min and max rolls have no fallback and are evaluated on each call against weaponContext.
        /// </summary>
        public int MinDamageRoll(Context weaponContext)
        {
            return GetInstanceValue<int>("MinDamageRoll", weaponContext);
        }

        public int MaxDamageRoll(Context weaponContext)
        {
            return GetInstanceValue<int>("MaxDamageRoll", weaponContext);
        }

        public List<EvaluateValue> castboxInfo
        {
            get
            {
                return GetTemplateValue<List<EvaluateValue>>("castboxInfo");
            }
        }

        public List<EvaluateValue> castboxInfoOnHover
        {
            get
            {
                return GetTemplateValue<List<EvaluateValue>>("castboxInfoOnHover");
            }
        }

        /// <summary>
        /// Returns the EvaluateValue itself rather than evaluating it, leaving the context to the
        /// caller.
        /// </summary>
        public EvaluateValue castButton
        {
            get
            {
                return GetEvaluateValue("castButton");
            }
        }

        //how much ap to use the weapon
        public int APCost(Context weaponContext)
        {
            // apCost has no fallback, unlike baseAPCost, araCost and AcquireAction below.
            return GetInstanceValue<int>("apCost", weaponContext);
        }

        //what does the item say the AP cost should be, NOT modified by stats
        public int BaseAPCost(Context weaponContext)
        {
            // Returns -1 when the entry is absent, a value callers can test for.
            return GetInstanceValueOrDefault<int>("baseAPCost", -1, weaponContext);
        }

        //how much resource to use the weapon
        public int AraCost(Context weaponContext)
        {
            // A missing araCost counts as zero.
            return GetInstanceValueOrDefault<int>("araCost", 0, weaponContext);
        }

        public AcquireAction AcquireAction(Context weaponContext)
        {
            // The fallback is written as Archmage.AcquireAction.None because, inside this class,
            // the simple name AcquireAction would bind to this method rather than to the type.
            return GetInstanceValueOrDefault("AcquireAction", Archmage.AcquireAction.None, weaponContext);
        }

        public SerializableDictionary<int, int> QualityRolls(Context weaponContext)
        {
            return GetInstanceValue<SerializableDictionary<int, int>>("QualityRolls", weaponContext);
        }

        public WeaponTemplate(string folderPath) : base(folderPath) { }

        /// <summary>
        /// Only these four keys are checked; type, skill, slot, costs, damage rolls and quality
        /// rolls are not checked here.
        /// </summary>
        protected override void Validate()
        {
            ValidateVariableExists("Guid");
            ValidateVariableExists("Name");
            ValidateVariableExists("Icon");
            ValidateVariableExists("HitSFX");
        }
    }
}
