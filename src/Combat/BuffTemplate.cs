/*
 * Exposes a combat buff's settings from its template. Identity, display and rule values such as
 * duration type, permanency, stacking, dispelling and threat are read without a context, mostly
 * with literal or CombatBuffValue fallbacks. Damage modifiers, stat modifiers and threatened or
 * traversal spots are evaluated against the buff's Context. Validate requires guid, name and
 * duration.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// template for a buff character has in combat
    /// </summary>
    [System.Serializable]
    public class BuffTemplate : TemplateWithEvaluatesAndTriggers
    {
        public string GetGuid()
        {
            return GetTemplateValue<string>("guid");
        }

        public string GetName()
        {
            return GetTemplateValue<string>("name");
        }

        public School GetSchool()
        {
            // The school is stored under the key magicType and is School.None when that entry is
            // absent.
            return GetTemplateValueOrDefault<School>("magicType", School.None);
        }

        public string icon => GetTemplateValueOrDefault("icon", "allschools");

        public List<DamageModifierTemplate> outgoingDamageModifiers(Context buffContext)
        {
            // The ?? catches an entry that exists but evaluates to null, so callers get a list
            // rather than null; a new empty list is built on each call that has no data.
            return (GetInstanceValueOrDefault<List<DamageModifierTemplate>>("outgoingDamageModifiers", new List<DamageModifierTemplate>(), buffContext) ?? new List<DamageModifierTemplate>());
        }

        public List<DamageModifierTemplate> incomingDamageModifiers(Context buffContext)
        {
            return (GetInstanceValueOrDefault<List<DamageModifierTemplate>>("incomingDamageModifiers", new List<DamageModifierTemplate>(), buffContext) ?? new List<DamageModifierTemplate>());
        }

        public List<StatModifier> statModifiers(Context buffContext)
        {
            return (GetInstanceValueOrDefault<List<StatModifier>>("statModifiers", new List<StatModifier>(), buffContext) ?? new List<StatModifier>());
        }

        public bool isVisible => GetTemplateValueOrDefault("isVisible", true);

        public string tooltip => GetTemplateValue<string>("tooltip");

        /// <summary>
        /// Unlike most getters, duration returns the EvaluateValue itself, blocking on the lookup
        /// task through Result; Validate requires this entry.
        /// </summary>
        public EvaluateValue duration => templateVariables.GetEvaluateValue("duration").Result;

        public string durationType => GetTemplateValueOrDefault("durationType", CombatBuffValue.DurationTurn);

        public string permanency => GetTemplateValueOrDefault("permanency", CombatBuffValue.PermanencyBattle);

        public int maxStacks => GetTemplateValueOrDefault("maxStacks", 1);

        public bool isDispellable => GetTemplateValueOrDefault("isDispellable", false);

        public string isBuffOrDebuff => GetTemplateValueOrDefault("isBuffOrDebuff", CombatBuffValue.TypeBuff);

        public int threatAmount => GetTemplateValueOrDefault("threatAmount", 0);

        public List<GridSpot> GetThreatenedSpots(Context context)
        {
            return GetInstanceValueOrDefault<List<GridSpot>>("threatenedSpots", new List<GridSpot>(), context);
        }

        public int traversalThreat => GetTemplateValueOrDefault("traversalThreat", 0);

        public List<GridSpot> GetTraversalSpots(Context context)
        {
            return GetInstanceValueOrDefault<List<GridSpot>>("traversalSpots", new List<GridSpot>(), context);
        }

        /// <summary>
        /// These return the EvaluateValue itself, so the caller evaluates the tooltip against
        /// whichever context it holds.
        /// </summary>
        public EvaluateValue templateTooltip => GetEvaluateValue("templateTooltip");
        public EvaluateValue instanceIconTooltip => GetEvaluateValue("instanceIconTooltip");

        public BuffTemplate(string folderPath) : base(folderPath) { }

        /// <summary>
        /// Returns the template's name, so printing or logging a buff shows its name.
        /// </summary>
        public override string ToString()
        {
            return GetName();
        }

        /// <summary>
        /// Sets damageRemovalPriority to -1 for templates that do not define it; no getter in this
        /// class reads that key.
        /// </summary>
        protected override void ApplyDefaults()
        {
            ApplyDefault("damageRemovalPriority", -1);
        }

        protected override void Validate()
        {
            ValidateVariableExists("guid");
            ValidateVariableExists("name");
            ValidateVariableExists("duration");
        }
    }
}
