using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds a HealthComponentTemplate from max HP, a list of immunities and a list of
	/// resistances.
	/// </summary>
	public class ValueFunctionCreateHealthComponent : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateHealthComponent";

		public ValueFunctionCreateHealthComponent()
		{
			contract.label = "Create a HealthComponent";
			contract.description = "Returns a HealthComponent.";

			//This is where we set up the inputs to the VFE Contract.
			//The simplest way is to use AddText to add a string and AddRequirement to add an input of the desired type.
			//Be sure to match each AddRequirement with its associated key in the JSON file.
			contract.AddText("Create a HealthComponent with max hp ");
			contract.AddRequirement<EvaluateValue>("MaxHP");
			contract.AddText(", immunities ");
			contract.AddRequirement<List<string>>("Immunities");
			contract.AddText(", and resistances ");
			contract.AddRequirement<List<HealthComponentTemplate.ResistanceData>>("Resistances");
			contract.AddText(".");
			contract.deliverType = typeof(HealthComponentTemplate);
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

			EvaluateValue maxHP = vars[0] as EvaluateValue;
			// Immunities and resistances, unlike max HP, are evaluated once here to concrete
			// lists.
			List<string> immunities = await Extract<List<string>>(vars, 1, context);
			// Resistances are expected as a List<ResistanceData>, as built by
			// CreateHealthComponentResistanceList.
			List<HealthComponentTemplate.ResistanceData> resistances = await Extract<List<HealthComponentTemplate.ResistanceData>>(vars, 2, context);
			

			//The return is just the actual component template that should be returned; a raw C# object.
			return new HealthComponentTemplate
			{
				maxHP = maxHP,
				immunities = immunities,
				resistances = resistances
			};
		}
	}
}
