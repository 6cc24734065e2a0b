/*
 * Converts a Spell to the template in its template field, declaring TemplateWithEvaluates as the
 * output type and Spell as the input type.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

using UnityEngine;

namespace Archmage.Combat
{
    public class SpellToTemplateWithEvaluates : TypeConverter
    {
        public SpellToTemplateWithEvaluates() : base()
        {
            typeIn = typeof(Spell);
            typeOut = typeof(TemplateWithEvaluates);
        }
        public override object Convert(object input)
        {
            return (input as Spell).template;
        }
    }
}
