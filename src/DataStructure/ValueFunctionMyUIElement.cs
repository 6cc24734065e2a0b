/*
 * Returns the BaseUIElement that the context stores under this function's type. No arguments are
 * read.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage.UI;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionMyUIElement : ValueFunctionBase
	{
		public ValueFunctionMyUIElement() : base()
		{
			contract.label = "My UI Element";
			contract.AddText("Return my UI Element.");
			contract.deliverType = typeof(BaseUIElement);
		}

		public async override Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The lookup key is ValueFunctionMyUIElement, so the element has to be stored under
			// that type to be found.
			return await context.Get<ValueFunctionMyUIElement, BaseUIElement>();
		}

		public override string GetTypeName() { return "MyUIElement"; }
	}
}
