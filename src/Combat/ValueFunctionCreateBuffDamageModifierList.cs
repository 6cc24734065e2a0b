using System.Collections.Generic;
using System.Threading.Tasks;
using Archmage.DataStructure;
using QFSW.QC;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds a List&lt;DamageModifierTemplate&gt; from a count followed by that many modifier
	/// inputs.
	/// </summary>
	public class ValueFunctionCreateBuffDamageModifierList : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateBuffDamageModifierList";

		public ValueFunctionCreateBuffDamageModifierList()
		{
			contract.label = "Create a BuffTemplate DamageModifier List";
			contract.description = "Creates a list of components with the given values.";

			contract.AddText("Create a list of ");
			contract.AddRequirement<int>("Length");
			contract.AddText(" with ");
			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.

			contract.deliverType = typeof(List<DamageModifierTemplate>);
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

			
			List<DamageModifierTemplate> item = new List<DamageModifierTemplate>();
			DamageModifierTemplate individual;
			
			// Index 0 holds the length; the items follow at 1..count, so a count of 2 reads
			// vars[1] and vars[2].
			int count = await this.Extract<int>(vars, 0, context);
				
			// A count of zero or less returns an empty list.
			for (var i = 0; i < count; i++)
			{
				// Each item is evaluated to a finished DamageModifierTemplate, which is normally
				// built by a CreateBuffDamageModifier script.
				individual = await this.Extract<DamageModifierTemplate>(vars, (i+1), context);
				item.Add(individual);
			}


			//The return is just the actual component that should be returned; a raw C# object.
			return item;
		}
	}
}
