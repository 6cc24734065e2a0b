/*
 * Defines the Combat Difficulty setting and its five options. The setting's constructor adds the
 * options in order from Story Focused to GM Hates Me, so their list positions run 0 to 4. It then
 * picks position 1, Normal, as both the default and the initial choice. Each option class only
 * sets its display name in its constructor and overrides Apply.
 */
using UnityEngine;
using System;

namespace Archmage
{
    public class CombatDifficulty : Setting
    {
        public CombatDifficulty() : base("Combat Difficulty")
        {
            options.Add(new CombatStoryFocused());
            options.Add(new CombatNormal());
            options.Add(new CombatDifficult());
            options.Add(new CombatDiceHateMe());
            options.Add(new CombatGMHatesMe());
            // Index 1 is Normal only because of the Add order above, so reordering the Adds
            // changes which option this selects.
            SetInitialDefaultOption(1);
        }
    }

    public class CombatDiceHateMe : SettingOption
    {
        public CombatDiceHateMe()
        {
            name = "Dice Hate Me";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }

    public class CombatDifficult : SettingOption
    {
        public CombatDifficult()
        {
            name = "Difficult";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }

    public class CombatGMHatesMe : SettingOption
    {
        public CombatGMHatesMe()
        {
            name = "GM Hates Me";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }

    public class CombatNormal : SettingOption
    {
        public CombatNormal()
        {
            name = "Normal";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }

    public class CombatStoryFocused : SettingOption
    {
        public CombatStoryFocused()
        {
            name = "Story Focused";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
