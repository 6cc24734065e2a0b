/*
 * Converts a BattleBuff to the Context held in its context field, declaring BattleBuff as the
 * input type and Context as the output type.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class BattleBuffToContext : TypeConverter
    {
        public BattleBuffToContext() : base()
        {
            typeIn = typeof(BattleBuff);
            typeOut = typeof(Context);
        }
        public override object Convert(object input)
        {
            return (input as BattleBuff).context;
        }
    }
}
