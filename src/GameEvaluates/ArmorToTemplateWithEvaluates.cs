/*
 * Type converter that maps an Armor to its armorTemplate; the constructor sets Armor as the input
 * type and TemplateWithEvaluates as the output type.
 */
using System;
using Archmage.DataStructure;
using Archmage.TypeConversion;

namespace Archmage.GameEvaluates
{
	public class ArmorToTemplateWithEvaluates : TypeConverter
	{
		public ArmorToTemplateWithEvaluates()
		{
			typeIn  = typeof(Armor);
			typeOut = typeof(TemplateWithEvaluates);
		}

		public override object Convert(object input)
		{
			return (input as Armor).armorTemplate;
		}
	}
}
