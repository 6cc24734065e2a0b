/*
 * Base class for a named choice among a fixed list of options, which subclasses fill in their
 * constructors before calling SetInitialDefaultOption. The selection can be changed by name or by
 * index, and a remembered default position can be restored. Out-of-range positions are clamped and
 * reported through this.Error rather than thrown.
 */
using Defiance;
using System.Collections.Generic;
using System.Linq;

namespace Archmage
{
    public abstract class Setting
    {
        public int DefaultIndex
        {
            get
            {
                return defaultIndex;
            }
            set
            {
                // Clamps into 0 to Count-1: with 3 options, 5 becomes 2 and -1 becomes 0. With no
                // options, the first check sets -1 and the second then sets 0.
                if (value >= options.Count)
                {
                    this.Error($"Default index must be less than options. Index: {value}, Current options: {options.Count}. Setting to (count - 1).");
                    value = options.Count - 1;
                }
                if (value < 0)
                {
                    this.Error($"Default index must be at least 0. Was passed {value}. Setting to 0.");
                    value = 0;
                }
                defaultIndex = value;
            }
        }
        public bool changeEnabled = true;

        /// <summary>
        /// Null until SetInitialDefaultOption or one of the Select methods runs, so
        /// GetSelectedChoice returns null before then.
        /// </summary>
        protected SettingOption currentChoice;
        protected List<SettingOption> options = new List<SettingOption>();
        protected string name;

        private int defaultIndex;

        public Setting(string name)
        {
            this.name = name;
        }

        public SettingOption GetSelectedChoice()
        {
            return currentChoice;
        }

        public List<SettingOption> GetOptions()
        {
            // Returns a new list, so adding to or removing from it leaves this setting's options
            // untouched; the option objects themselves are shared.
            return options.ToList();
        }
        public List<string> GetOptionsNames()
        {
            return options.Select(x => x.GetName()).ToList();
        }
        public void SelectOptionByStringName(string optionName)
        {
            foreach (SettingOption option in options)
            {
                // Uses an exact, case-sensitive match, and the first option with that name wins. A
                // name that matches none leaves the current choice unchanged after the error.
                if (optionName.Equals(option.GetName()))
                {
                    currentChoice = option;
                    return;
                }
            }
            this.Error("Invalid name given. String optionName must match the name of one of the difficulty settings options. optionName = " + optionName);
        }
        public void SelectOptionByIndex(int index)
        {
            if (index >= options.Count)
            {
                this.Error($"Index must be less than options. Index: {index}, Current options: {options.Count}. Setting to (count - 1).");
                index = options.Count - 1;
            }
            if (index < 0)
            {
                this.Error($"Default index must be at least 0. Was given {index}. Setting to 0.");
                index = 0;
            }
            // With an empty options list the clamping ends at 0, and this indexing throws.
            currentChoice = options[index];
        }
        public string GetName()
        {
            return name;
        }
        public void SetToDefaultOption()
        {
            currentChoice = options[DefaultIndex];
        }
        /// <summary>
        /// Subclass constructors call this after all their options are added, because the clamping
        /// uses options.Count at the time of the call.
        /// </summary>
        protected void SetInitialDefaultOption(int index)
        {
            DefaultIndex = index;
            SetToDefaultOption();
        }
    }
}
