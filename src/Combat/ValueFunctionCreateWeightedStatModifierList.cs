using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds a List&lt;WeightedStatModifier&gt; from a count followed by that many weighted
	/// modifier inputs.
	/// </summary>
	public class ValueFunctionCreateWeightedStatModifierList : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateWeightedStatModifierList";

		public ValueFunctionCreateWeightedStatModifierList()
		{
			contract.label = "Create Weighted StatModifier List";
			contract.description = "Creates a list of components with the given values.";

			contract.AddText("Create a list of ");
			contract.AddRequirement<int>("Length");
			contract.AddText(" with ");
			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.

			contract.deliverType = typeof(List<WeightedStatModifier>);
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

			
			List<WeightedStatModifier> item = new List<WeightedStatModifier>();
			WeightedStatModifier individual;
			// Index 0 is the count, so a count of 3 reads vars[1] through vars[3].
			int count = await this.Extract<int>(vars, 0, context);
			// The loop runs from 1 to count inclusive because slot 0 holds the count. A count of
			// zero or less gives an empty list.
			for (var i = 1; i < count + 1; i++)
			{
				individual = await this.Extract<WeightedStatModifier>(vars, i, context);
				item.Add(individual);
			}


			//The return is just the actual component that should be returned; a raw C# object.
			return item;
		}
	}
}
