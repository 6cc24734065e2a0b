/*
 * Turns a string into a BattleObjectTemplate by passing it to BattleObjectManager.GetTemplate; the
 * constructor declares string as the input type and BattleObjectTemplate as the output.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class StringToBattleObjectTemplate : TypeConverter
    {
        public StringToBattleObjectTemplate() : base()
        {
            typeIn = typeof(string);
            typeOut = typeof(BattleObjectTemplate);
        }
        public override object Convert(object input)
        {
            return BattleObjectManager.GetTemplate((string)input);
        }
    }
}
