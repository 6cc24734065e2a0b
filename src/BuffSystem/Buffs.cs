/*
 * Holds buff templates by id and every tracked Buff in the order it was added, as process-wide
 * static state. Templates are added or replaced by id. RefreshAllTemplates then points each
 * tracked buff at the template now registered under its old id, which leaves it null if that id is
 * gone. GetRandomOfCategory picks among the templates listing a category and builds a new Buff
 * from the pick. DisposeInstances disposes every tracked buff and empties the list, while Destroy
 * does the same for one buff.
 */
using Archmage.Combat;
using Archmage.DataStructure;
using Defiance;
using System.Collections.Generic;

namespace Archmage.BuffSystem
{
    public static class Buffs
    {
        public const string TempSalveOfSnowdropBuffId = "9";
        public const string TempSalveOfFireseedBuffId = "10";

        public const string TempAlcoholWithdrawalId = "AlcoholWithdrawal";
        public const string TempGamblingWithdrawalId = "GamblingWithdrawal";

        static Dictionary<string, BuffTemplate> buffTemplatesById = new Dictionary<string, BuffTemplate>();
        static List<Buff> buffsByOrder = new List<Buff>();

        public static void AddBuff(Buff buff)
        {
            buffsByOrder.Add(buff);
        }

        public static void RemoveBuff(Buff buff)
        {
            buffsByOrder.Remove(buff);
        }

        public static BuffTemplate TryGetBuffTemplate(string templateId)
        {
            // A null or empty id returns null before the dictionary lookup, which would throw on a
            // null key.
            if (string.IsNullOrEmpty(templateId))
                return null;

            if (buffTemplatesById.ContainsKey(templateId))
            {
                return buffTemplatesById[templateId];
            }

            return null;
        }

        public static Buff GetRandomOfCategory(string category)
        {
            List<BuffTemplate> matchingTemplates = new List<BuffTemplate>();
            List<float> weights = new List<float>();

            foreach (var template in buffTemplatesById.Values)
            {
                // Categories already falls back to an empty list; the null-conditional also covers
                // a stored null value, which counts as no match.
                if (template.Categories?.Contains(category) ?? false)
                {
                    matchingTemplates.Add(template);
                    // The two lists stay index-aligned, so weights[i] belongs to
                    // matchingTemplates[i].
                    weights.Add(template.CategoryWeight);
                }
            }

            // When no template lists the category, the caller gets null rather than a buff.
            if (matchingTemplates.Count == 0)
            {
                return null;
            }

            var buffTemplate = utility.ChooseWeightedCustom(matchingTemplates, weights);
            // A new Buff is created from the chosen template's id rather than from the template
            // object itself.
            return Buff.CreateFromTemplateId(buffTemplate.Id);
        }

        public static void AddBuffTemplate(BuffTemplate buffTemplate)
        {
            // Assigning through the indexer replaces any template already stored under the same
            // id, so the last one added wins.
            buffTemplatesById[buffTemplate.Id] = buffTemplate;
        }

        public static void RefreshAllTemplates()
        {
            foreach (var buff in buffsByOrder)
            {
                if (buff.template != null)
                {
                    var templateId = buff.template.Id;
                    // If the id is no longer registered, this sets the buff's template to null,
                    // and later refreshes skip that buff.
                    buff.template = TryGetBuffTemplate(templateId);
                }
            }
        }

        public static void DisposeTemplates()
        {
            // Tracked buffs keep their current template objects until RefreshAllTemplates is
            // called.
            buffTemplatesById.Clear();
        }

        public static void DisposeInstances()
        {
            foreach (var buff in buffsByOrder)
            {
                buff.Dispose();
            }

            buffsByOrder.Clear();
        }

        public static void Destroy(Buff buff)
        {
            // The buff is disposed before it leaves the tracking list.
            buff.Dispose();
            RemoveBuff(buff);
        }
    }

    [System.Serializable]
    public class BuffStatAdjustmentTemplate
    {
        public Stat Stat;
        public int AdjustByPercent;
        public int AdjustByAmount;
        public int AdjustEXPGainsByPercentage;
    }

    /// <summary>
    /// Reads each property from the loaded template values on every access and falls back to a
    /// default when the value is absent: for example MaxStack 1, Duration and ProcessCycle 60, Type
    /// BuffType.None, showIcon true. Validate requires only Id, Name and Icon. The list properties
    /// build a new empty list as their default each time they are read.
    /// </summary>
    [System.Serializable]
    public class BuffTemplate : TemplateWithEvaluatesAndTriggers
    {
        public string Id { get { return this.GetTemplateValue<string>("Id"); } }
        public string Name { get { return this.GetTemplateValue<string>("Name"); } }
        public string Icon { get { return this.GetTemplateValue<string>("Icon"); } }
        public int MaxStack { get { return this.GetTemplateValueOrDefault<int>("MaxStack", 1); } }
        public int Duration { get { return this.GetTemplateValueOrDefault<int>("Duration", 60); } }
        public BuffType Type { get { return this.GetTemplateValueOrDefault<BuffType>("Type", BuffType.None); } }
        public bool IsPermanent { get { return this.GetTemplateValueOrDefault<bool>("IsPermanent", false); } }
        public bool IsStackable { get { return this.GetTemplateValueOrDefault<bool>("IsStackable", false); } }
        public int ProcessCycle { get { return this.GetTemplateValueOrDefault<int>("ProcessCycle", 60); } }
        public List<string> GrantsImmunityToBuffs { get { return this.GetTemplateValueOrDefault<List<string>>("GrantsImmunityToBuffs", new List<string>()); } }
        public EvaluateValue GetTooltip() { return GetEvaluateValueOrDefault("tooltip", null); }
        public List<BuffStatAdjustmentTemplate> StatAdjustments { get { return this.GetTemplateValueOrDefault<List<BuffStatAdjustmentTemplate>>("StatAdjustments", new List<BuffStatAdjustmentTemplate>()); } }
        public List<Combat.StatModifier> StatModifiers { get { return this.GetTemplateValueOrDefault<List<Combat.StatModifier>>("StatModifiers", new List<Combat.StatModifier>()); } }
        public List<string> RemovalMethods { get { return this.GetTemplateValueOrDefault<List<string>>("RemovalMethods", new List<string>()); } }
        public List<string> Categories { get { return this.GetTemplateValueOrDefault<List<string>>("Categories", new List<string>()); } }
        /// <summary>
        /// With no CategoryWeight set, a template still joins the pools of its categories, carrying
        /// weight 0.
        /// </summary>
        public float CategoryWeight { get { return this.GetTemplateValueOrDefault<float>("CategoryWeight", 0); } }
        public List<string> BlocksActions { get { return this.GetTemplateValueOrDefault<List<string>>("BlocksActions", new List<string>()); } }
        public bool showIcon { get { return this.GetTemplateValueOrDefault<bool>("showIcon", true); } }
        public string EffectDescription { get { return this.GetTemplateValueOrDefault<string>("EffectDescription", ""); } }

        public BuffTemplate(string folderPath) : base(folderPath)
        {
        }

        protected override void Validate()
        {
            ValidateVariableExists("Id");
            ValidateVariableExists("Name");
            ValidateVariableExists("Icon");
        }
    }
}
