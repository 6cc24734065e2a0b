/*
 * The Village option of the Starting Location setting, at position 0, which makes it both the
 * default and the starting choice.
 */
using UnityEngine;
using System;

namespace Archmage
{
    public class StartingLocationVillage : SettingOption
    {
        public StartingLocationVillage()
        {
            name = "Village";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
