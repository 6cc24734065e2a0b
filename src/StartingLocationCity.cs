/*
 * The City option of the Starting Location setting, listed last at position 2, after Village and
 * Town.
 */
using UnityEngine;
using System;

namespace Archmage
{
    public class StartingLocationCity : SettingOption
    {
        public StartingLocationCity()
        {
            name = "City";
        }

        public override bool Apply()
        {
            throw new NotImplementedException();
        }
    }
}
