/*
 * Converts an EnemyAbility to the template in its template field, with the constructor declaring
 * EnemyAbility as typeIn and TemplateWithEvaluates as typeOut.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class EnemyAbilityToTemplateWithEvaluates : TypeConverter
    {
        public EnemyAbilityToTemplateWithEvaluates() : base()
        {
            typeIn = typeof(EnemyAbility);
            typeOut = typeof(TemplateWithEvaluates);
        }
        public override object Convert(object input)
        {
            return (input as EnemyAbility).template;
        }
    }
}
