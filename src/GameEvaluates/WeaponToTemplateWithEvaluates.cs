/*
 * Maps a Weapon to the TemplateWithEvaluates in its weaponTemplate field; a non-Weapon input makes
 * the as-cast null, and Convert throws NullReferenceException.
 */
using Archmage.DataStructure;
using Archmage.TypeConversion;
using System;

namespace Archmage.GameEvaluates
{
    public class WeaponToTemplateWithEvaluates : TypeConverter
    {
        public WeaponToTemplateWithEvaluates()
        {
            typeIn = typeof(Weapon);
            typeOut = typeof(TemplateWithEvaluates);
        }

        public override object Convert(object input)
        {
            return (input as Weapon).weaponTemplate;
        }
    }
}
