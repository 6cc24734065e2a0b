/*
 * Converts a BattleBuff to its myTemplate field, with the constructor declaring BattleBuff as
 * typeIn and TemplateWithEvaluates as typeOut for this conversion.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class BattleBuffToTemplateWithEvaluates : TypeConverter
    {
        public BattleBuffToTemplateWithEvaluates() : base()
        {
            typeIn = typeof(BattleBuff);
            typeOut = typeof(TemplateWithEvaluates);
        }
        public override object Convert(object input)
        {
            return (input as BattleBuff).myTemplate;
        }
    }
}
