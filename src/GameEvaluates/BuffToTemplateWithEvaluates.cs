/*
 * Type converter that maps a Buff to its template field; the constructor sets Buff as the input
 * type and TemplateWithEvaluates as the output type.
 */
using System;
using Archmage.DataStructure;
using Archmage.TypeConversion;

namespace Archmage.GameEvaluates
{
	public class BuffToTemplateWithEvaluates : TypeConverter
	{
		public BuffToTemplateWithEvaluates()
		{
			typeIn  = typeof(Buff);
			typeOut = typeof(TemplateWithEvaluates);
		}

		public override object Convert(object input)
		{
			return (input as Buff).template;
		}
	}
}
