/*
 * Reads an enemy ability's settings from its template, all without a context. Most flags have
 * fallbacks in the getter, such as player targeting, harmful and standard action, while guid, name
 * and tags are required by Validate. The two movement flags are derived from tags. cooldownOffset
 * has no fallback, so HasCooldownOffset tells whether it can be read.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// template for an enemy ability that can be used in combat
    /// </summary>
    [System.Serializable]
    public class EnemyAbilityTemplate : TemplateWithEvaluatesAndTriggers
    {
        public string guid
        {
            get
            {
                return GetTemplateValue<string>("guid");
            }
        }
        public string name
        {
            get
            {
                return GetTemplateValue<string>("name");
            }
        }

        public List<string> tags
        {
            get
            {
                return GetTemplateValue<List<string>>("tags");
            }
        }

        public string GetAnimationName()
        {
            return GetTemplateValueOrDefault<string>("animationName", null);
        }

        public EnemyAbilityTargetTypes targetType
        {
            get{
                return GetTemplateValueOrDefault<EnemyAbilityTargetTypes>("targetType", EnemyAbilityTargetTypes.player);
            }
        }

        public bool isMelee
        {
            get
            {
                return GetTemplateValueOrDefault("isMelee", false);
            }
        }

        public bool isHarmful
        {
            get
            {
                return GetTemplateValueOrDefault("isHarmful", true);
            }
        }

        /// <summary>
        /// Tag matching is exact: tags ["Charge"] give canMoveBefore false and canMoveAfter true,
        /// and ["ChargePreparation"] give the reverse, since List.Contains compares whole strings.
        /// </summary>
        public bool canMoveBefore
        {
            get
            {
                return !tags.Contains("Charge");
            }
        }

        public bool canMoveAfter
        {
            get
            {
                return !tags.Contains("ChargePreparation");
            }
        }

        /// <summary>
        /// Returns -1 when the template sets no idealRow.
        /// </summary>
        public int idealRow
        {
            get
            {
                return GetTemplateValueOrDefault<int>("idealRow", -1);
            }
        }

        public bool isStandardAction
        {
            get
            {
                return GetTemplateValueOrDefault<bool>("isStandardAction", true);
            }
        }

        public bool requirePlayerLOS
        {
            get
            {
                return GetTemplateValueOrDefault<bool>("requirePlayerLOS", true);
            }
        }

        public int cooldown
        {
            get
            {
                return GetTemplateValueOrDefault<int>("cooldown", 0);
            }
        }

        public int cooldownOffset
        {
            get
            {
                // Reads with no fallback, unlike cooldown, which defaults to 0; HasCooldownOffset
                // tells whether the entry exists.
                return GetTemplateValue<int>("cooldownOffset");
            }
        }

        public bool HasCooldownOffset()
        {
            return HasValue("cooldownOffset");
        }

        public EnemyAbilityTemplate(string folderPath) : base(folderPath) { }

        protected override void ApplyDefaults()
        {
            // Gives startAbilitySFX a fallback name when the template omits it.
            ApplyDefault<string>("startAbilitySFX", "Test_Sound");
        }

        protected override void Validate()
        {
            ValidateVariableExists("guid");
            ValidateVariableExists("name");
            ValidateVariableExists("tags");
        }

        /// <summary>
        /// Shows the ability's name when the template is printed or logged.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
