/*
 * Converts a Spell to its owner's Context through GetOwnerContext, using a direct cast, with Spell
 * as typeIn and Context as typeOut.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class SpellToContext : TypeConverter
    {
        public SpellToContext() : base()
        {
            typeIn = typeof(Spell);
            typeOut = typeof(Context);
        }
        public override object Convert(object input)
        {
            return ((Spell)input).GetOwnerContext();
        }
    }
}
