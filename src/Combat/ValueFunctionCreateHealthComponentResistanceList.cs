using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Defiance;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds a List&lt;ResistanceData&gt; from a count followed by that many resistance inputs.
	/// </summary>
	public class ValueFunctionCreateHealthComponentResistanceList : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateHealthComponentResistanceList";

		public ValueFunctionCreateHealthComponentResistanceList()
		{
			contract.label = "Create HealthComponent Resistance Data List";
			contract.description = "Returns a List of HealthComponent Resistance Data.";

			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.
			contract.AddText("Create a list of HealthComponent Resistance Data to be added to a Health Component with ");
			contract.AddRequirement<int>("Count");
			contract.AddText(" data items: ");

			contract.deliverType = typeof(List<HealthComponentTemplate.ResistanceData>);
		}

		//The GetValue function is where we execute the value function and return its result.
		//This function must be an async Task returning an object: public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			//When GetValue is called, it is passed two arguments along with the value function itself.
			//The first argument is a List<Evaluate> which contains the data the player specified in the inputs to the Value Function.
			//The second argument is a Context which is passed from anything evaluating the script to everything it evaluates.

			//The inputs from the Contract are evaluated in the order they are added into vars.
			//You will need to consult the script files directly to determine exactly what data each input should be.

			List<HealthComponentTemplate.ResistanceData> data = new List<HealthComponentTemplate.ResistanceData>();
			// Index 0 is the count, so a count of 3 reads vars[1] through vars[3].
			int count = await Extract<int>(vars, 0, context);
			// The loop runs from 1 to count inclusive to skip the count slot. A count of zero or
			// less returns an empty list.
			for (var i = 1; i < count + 1; i++)
			{
				// Each entry is expected to evaluate to a ResistanceData, as built by
				// CreateHealthComponentResistance.
				HealthComponentTemplate.ResistanceData item = await Extract<HealthComponentTemplate.ResistanceData>(vars, i, context);
				data.Add(item);
			}


			//The return is just the actual component that should be returned; a raw C# object.
			return data;
		}
	}
}
