/*
 * Converts an EnemyAbility into its owner's Context by calling GetOwnerContext; the constructor
 * records that type pair in typeIn and typeOut.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class AbilityToContext : TypeConverter
    {
        public AbilityToContext() : base()
        {
            typeIn = typeof(EnemyAbility);
            typeOut = typeof(Context);
        }
        public override object Convert(object input)
        {
            return (input as EnemyAbility).GetOwnerContext();
        }
    }
}
