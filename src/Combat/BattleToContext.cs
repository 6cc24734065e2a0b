/*
 * Converts a Battle to the Context stored in its context field; the constructor sets Battle as
 * typeIn and Context as typeOut.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class BattleToContext : TypeConverter
    {
        public BattleToContext() : base()
        {
            typeIn = typeof(Battle);
            typeOut = typeof(Context);
        }
        public override object Convert(object input)
        {
            return (input as Battle).context;
        }
    }
}
