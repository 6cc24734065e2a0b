/*
 * Converts a BattleObject to its owner Context through GetOwnerContext, with the constructor
 * fixing BattleObject as the input type and Context as the output type.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class BattleObjectToContext : TypeConverter
    {
        public BattleObjectToContext() : base()
        {
            typeIn = typeof(BattleObject);
            typeOut = typeof(Context);
        }
        public override object Convert(object input)
        {
            return (input as BattleObject).GetOwnerContext();
        }
    }
}
