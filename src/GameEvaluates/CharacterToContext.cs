/*
 * Type converter that maps a Character to the Context returned by its GetOwnerContext, with the
 * input and output types set in the constructor.
 */
using System;
using Archmage.DataStructure;
using Archmage.TypeConversion;

namespace Archmage.GameEvaluates
{
	public class CharacterToContext : TypeConverter
	{
		public CharacterToContext()
		{
			typeIn  = typeof(Character);
			typeOut = typeof(Context);
		}

		public override object Convert(object input)
		{
			return ((Character)input).GetOwnerContext();
		}
	}
}
