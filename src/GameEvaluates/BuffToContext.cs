/*
 * Type converter that maps a Buff to the Context returned by its GetOwnerContext, with the input
 * and output types set in the constructor.
 */
using System;
using Archmage.DataStructure;
using Archmage.TypeConversion;

namespace Archmage.GameEvaluates
{
	public class BuffToContext : TypeConverter
	{
		public BuffToContext()
		{
			typeIn  = typeof(Buff);
			typeOut = typeof(Context);
		}

		public override object Convert(object input)
		{
			return ((Buff)input).GetOwnerContext();
		}
	}
}
