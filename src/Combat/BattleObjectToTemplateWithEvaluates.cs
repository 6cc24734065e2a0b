/*
 * Converts a BattleObject to the template in its template field, exposing it under the
 * TemplateWithEvaluates type that the constructor sets as typeOut.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class BattleObjectToTemplateWithEvaluates : TypeConverter
    {
        public BattleObjectToTemplateWithEvaluates() : base()
        {
            typeIn = typeof(BattleObject);
            typeOut = typeof(TemplateWithEvaluates);
        }
        public override object Convert(object input)
        {
            return (input as BattleObject).template;
        }
    }
}
