using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds a BlockingComponentTemplate from three EvaluateValue inputs, one for each kind of
	/// blocking.
	/// </summary>
	public class ValueFunctionCreateBlockingComponent : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateBlockingComponent";

		public ValueFunctionCreateBlockingComponent()
		{
			contract.label = "Create a BlockingComponent";
			contract.description = "Returns a BlockingComponent.";

			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.
			contract.AddText("Create a BlockingComponent with blocksObjects ");
			contract.AddRequirement<EvaluateValue>("BlocksObjects");
			contract.AddText(", and blocksPlayerTargeting ");
			contract.AddRequirement<EvaluateValue>("BlocksPlayerTargeting");
			contract.AddText(", and blocksEnemyAttacks ");
			contract.AddRequirement<EvaluateValue>("BlocksEnemyAttacks");
			contract.AddText(".");
			contract.deliverType = typeof(BlockingComponentTemplate);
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

			EvaluateValue blocksObjects = await this.ExtractEvaluate<EvaluateValue>(vars, 0, context);
			// These are taken with ExtractEvaluate, so the template stores the EvaluateValue
			// expressions themselves rather than their results at creation time.
			EvaluateValue blocksPlayerTargeting = await this.ExtractEvaluate<EvaluateValue>(vars, 1, context);
			// The order of the three reads must match the order of the AddRequirement calls:
			// objects, player targeting, enemy attacks.
			EvaluateValue blocksEnemyAttacks = await this.ExtractEvaluate<EvaluateValue>(vars, 2, context);
			

			//The return is just the actual component template that should be returned; a raw C# object.
			return new BlockingComponentTemplate
			{
				blocksObjects = blocksObjects,
				blocksPlayerTargeting = blocksPlayerTargeting,
				blocksEnemyAttacks = blocksEnemyAttacks
			};
		}
	}
}
