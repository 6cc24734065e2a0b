/*
 * Reads armor settings from a template whose folder path goes to the base class. Fixed properties
 * such as name, slot, quality and the gold range come from GetTemplateValue with no context.
 * Protection, resistances and enhancement data come from GetInstanceValue, evaluated against the
 * Context of the armor piece the caller passes in. Validate lists the keys that must be present.
 */
using System.Collections.Generic;
using Archmage.DataStructure;
using UnityEngine;

namespace Archmage.Combat
{
    /// <summary>
    /// template for a character wearing armor in combat
    /// </summary>
    [System.Serializable]
    public class ArmorTemplate : TemplateWithEvaluatesAndTriggers
    {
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

        public Material Material()
        {
            // The key is lowercased to "material", unlike the capitalized keys the other getters
            // use, so the template entry has to be spelled in lowercase to be found.
            return GetTemplateValue<Material>("Material".ToLower());
        }

        public int SelectionWeight()
        {
            return GetTemplateValue<int>("SelectionWeight");
        }

        public Slot Slot()
        {
            return GetTemplateValue<Slot>("Slot");
        }

        public string Quality()
        {
            return GetTemplateValue<string>("Quality");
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
        /// Evaluated on each call against armorContext, so two armor pieces built from the same
        /// template can report different protection values.
        /// </summary>
        public int Protection(Context armorContext)
        {
            return GetInstanceValue<int>("Protection", armorContext);
        }
        public int PhysicalResistanceRollChance(Context armorContext)
        {
            return GetInstanceValue<int>("PhysicalResistanceRollChance", armorContext);
        }
        public int PhysicalResistance(Context armorContext)
        {
            return GetInstanceValue<int>("PhysicalResistance", armorContext);
        }
        public int MagicalResistanceRollChance(Context armorContext)
        {
            return GetInstanceValue<int>("MagicalResistanceRollChance", armorContext);
        }
        public int MagicalResistance(Context armorContext)
        {
            return GetInstanceValue<int>("MagicalResistance", armorContext);
        }

        public int MaximumEnhancementCount(Context armorContext)
        {
            return GetInstanceValue<int>("MaximumEnhancementCount", armorContext);
        }

        /// <summary>
        /// Returns whatever list the CoreEnhancements entry evaluates to for this armor context;
        /// this key and SecondaryEnhancements are not among the keys Validate checks.
        /// </summary>
        public List<WeightedStatModifier> CoreEnhancements(Context armorContext)
        {
            return GetInstanceValue<List<WeightedStatModifier>>("CoreEnhancements", armorContext);
        }

        public List<WeightedStatModifier> SecondaryEnhancements(Context armorContext)
        {
            return GetInstanceValue<List<WeightedStatModifier>>("SecondaryEnhancements", armorContext);
        }

        public int CoreEnhancementChance(Context armorContext)
        {
            return GetInstanceValue<int>("CoreEnhancementChance", armorContext);
        }

        public string Description(Context armorContext)
        {
            return GetInstanceValue<string>("Description", armorContext);
        }

        public string InstanceIconTooltip(Context armorContext)
        {
            return GetInstanceValue<string>("InstanceIconTooltip", armorContext);
        }

        /// <summary>
        /// Passes the folder path unchanged to the base constructor; no armor-specific setup
        /// happens here.
        /// </summary>
        public ArmorTemplate(string folderPath) : base(folderPath) { }

        /// <summary>
        /// Requires guid, name, icon and slot, all four resistance and roll-chance keys, the
        /// enhancement count and the core chance; Material, Protection, SelectionWeight, Quality,
        /// the gold values, Description and the tooltip are not checked here.
        /// </summary>
        protected override void Validate()
        {
            ValidateVariableExists("Guid");
            ValidateVariableExists("Name");
            ValidateVariableExists("Icon");
            ValidateVariableExists("Slot");
            ValidateVariableExists("PhysicalResistance");
            ValidateVariableExists("MagicalResistanceRollChance");
            ValidateVariableExists("MagicalResistance");
            ValidateVariableExists("PhysicalResistanceRollChance");
            ValidateVariableExists("MaximumEnhancementCount");
            ValidateVariableExists("CoreEnhancementChance");
        }
    }
}
