/*
 * The Town option of the Starting Location setting, in the middle at position 1, with "Town" as
 * the name that name lookups match.
 */
using UnityEngine;
using System;

namespace Archmage
{
    public class StartingLocationTown : SettingOption
    {
        public StartingLocationTown()
        {
            name = "Town";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
