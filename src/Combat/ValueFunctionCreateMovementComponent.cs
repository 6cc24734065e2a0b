using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds a MovementComponentTemplate from two EvaluateValue flags.
	/// </summary>
	public class ValueFunctionCreateMovementComponent : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateMovementComponent";

		public ValueFunctionCreateMovementComponent()
		{
			contract.label = "Create a MovementComponent";
			contract.description = "Returns a MovementComponent.";

			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.
			contract.AddText("Create a MovementComponent with canMoveSelf ");
			contract.AddRequirement<EvaluateValue>("MoveSelf");
			contract.AddText(", and canBeMoved ");
			contract.AddRequirement<EvaluateValue>("CanBeMoved");
			contract.AddText(".");
			contract.deliverType = typeof(MovementComponentTemplate);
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

			//The way this works is the Defiance Programming Language actually passes evaluate objects around, that are then cast down to the specific type, then evaluated for their value.

			EvaluateValue canMoveSelf = vars[0] as EvaluateValue;
			// Index 1 must stay "CanBeMoved" to match the second AddRequirement.
			EvaluateValue canBeMoved = vars[1] as EvaluateValue;
			

			//The return is just the actual component template that should be returned; a raw C# object.
			return new MovementComponentTemplate
			{
				canMoveSelf = canMoveSelf,
				canBeMoved = canBeMoved
			};
		}
	}
}
