/*
 * Returns whether two School arguments are the same value. The contract labels them "Int 1" and
 * "Int 2", but both are extracted as School.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionIsSchoolEqualToSchool : ValueFunctionBase
	{
		public ValueFunctionIsSchoolEqualToSchool() : base()
		{
			contract.label = "Is School Equal to School?";
			contract.description = "Compares two Schools and returns true if they're the same.";
			contract.AddText("Is ");
			contract.AddRequirement<School>("Int 1");
			contract.AddText(" equal to ");
			contract.AddRequirement<School>("Int 2");
			contract.AddText("?");
			contract.deliverType = typeof(bool);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			var num1 = await Extract<School>(vars, 0, context);
			var num2 = await Extract<School>(vars, 1, context);
			// == uses School's own equality. That is a value comparison for an enum, and a
			// reference comparison for a class that does not overload the operator.
			return num1 == num2;
		}

		public override string GetTypeName() { return "IsSchoolEqualToSchool"; }
	}
}
