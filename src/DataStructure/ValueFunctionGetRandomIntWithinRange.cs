/*
 * Picks a random integer between two script-supplied ints. The constructor builds the editor
 * contract of two int requirements, and GetValue evaluates them in order and hands both to
 * utility.RandomRange.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
using UnityEngine;
using Archmage.UI;
using Archmage.Combat;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionGetRandomIntWithinRange : ValueFunctionBase
	{
		public ValueFunctionGetRandomIntWithinRange() : base()
		{
			contract.label = "Get a Random Int Within a Range";
			contract.AddText("Get a random int between ");
			contract.AddRequirement<int>("Int 1");
			contract.AddText(" and ");
			contract.AddRequirement<int>("Int 2");
			contract.AddText(", inclusive.");
			contract.deliverType = typeof(int);
		}
		/// <summary>
		/// The bounds come from slots 0 and 1, in the order the requirements were added. Whether
		/// the upper bound can be returned, and what happens when num1 exceeds num2, are decided by
		/// utility.RandomRange.
		/// </summary>
		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			int num1 = await Extract<int>(vars, 0, context);
			int num2 = await Extract<int>(vars, 1, context);
			return utility.RandomRange(num1, num2);
		}
		public override string GetTypeName() { return "GetRandomIntWithinRange"; }
	}
}
