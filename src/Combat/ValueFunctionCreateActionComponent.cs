using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Value function that builds an ActionComponentTemplate from script inputs. The first input
	/// becomes the ability list and the second the behavior string.
	/// </summary>
	public class ValueFunctionCreateActionComponent : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateActionComponent";

		public ValueFunctionCreateActionComponent()
		{
			contract.label = "Create an ActionComponent";
			contract.description = "Returns a ActionComponent.";

			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.
			contract.AddText("Create an ActionComponent with abilities ");
			contract.AddRequirement<List<string>>("MaxHP");
			contract.AddText(" and behavior ");
			contract.AddRequirement<string>("Behavior");
			contract.AddText(".");
			contract.deliverType = typeof(ActionComponentTemplate);
		}

		//The GetValue function is where we execute the value function and return its result.
		//This function MUST be an async Task returning an object: public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			//When GetValue is called, it is passed two arguments along with the value function itself.
			//The first argument is a List<Evaluate> which contains the data the player specified in the inputs to the Value Function.
			//The second argument is a Context which is passed from anything evaluating the script to everything it evaluates.

			//The inputs from the Contract are evaluated in the order they are added into vars.
			//You will need to consult the script files directly to determine exactly what data each input should be.

			List<string> abilities = await this.Extract<List<string>>(vars, 0, context);
			// The second input is read as a plain string, so a script must hand a single behavior
			// value here.
			string behavior = await this.Extract<string>(vars, 1, context);

			//The return is just the actual action component template that should be returned; a raw C# object.
			return new ActionComponentTemplate
			{
				abilities = abilities,
				behavior = behavior
			};
		}
	}
}
