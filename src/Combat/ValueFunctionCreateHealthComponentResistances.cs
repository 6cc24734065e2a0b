using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	/// <summary>
	/// Builds one ResistanceData from a stat name and an integer amount.
	/// </summary>
	public class ValueFunctionCreateHealthComponentResistances : ValueFunctionBase
	{
		/// <summary>
		/// The registered type name is singular while the class name is plural. Scripts must use
		/// the singular name.
		/// </summary>
		public override string GetTypeName() => "CreateHealthComponentResistance";

		public ValueFunctionCreateHealthComponentResistances()
		{
			contract.label = "Create HealthComponent Resistance Data";
			contract.description = "Returns HealthComponent Resistance Data.";

			contract.AddText("Create HealthComponent Resistance Data to be added to a Health Component for ");
			contract.AddRequirement<string>("Stat");
			contract.AddText(", with amount ");
			contract.AddRequirement<int>("Amount");
			contract.AddText(".");
			contract.deliverType = typeof(HealthComponentTemplate.ResistanceData);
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

			string stat = await Extract<string>(vars, 0, context);
			// The "Amount" input is stored in the resistance field.
			int amount = await Extract<int>(vars, 1, context);
			

			//The return is just the actual resistance data that should be returned; a raw C# object.
			return new HealthComponentTemplate.ResistanceData
			{
				stat = stat,
				resistance = amount
			};
		}
	}
}
