/*
 * Returns the min field of the Range given as the single argument. The contract declares float as
 * the delivered type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
using UnityEngine;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionGetRangeMin : ValueFunctionBase
	{
		public ValueFunctionGetRangeMin() : base()
		{
			this.contract.label = "Get Range Min";
			this.contract.description = "Returns the min from a range.";
			this.contract.AddText("Gets the min from ");
			this.contract.AddRequirement<Range>("Range");
			this.contract.AddText(".");
			this.contract.deliverType = typeof(float);
		}

		/// <summary>
		/// Slot 0 holds the sole Range requirement declared in the constructor, and only its min is
		/// read.
		/// </summary>
		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var range = await Extract<Range>(vars, 0, context);
			return range.min;
		}

		public override string GetTypeName() { return "GetRangeMin"; }
	}
}
