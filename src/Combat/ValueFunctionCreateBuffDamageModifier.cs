/*
 * Builds a DamageModifierTemplate from script inputs. It takes a value expression, a damage type
 * string, a modifier type string and a prerequisite count, and then reads that many prerequisite
 * expressions, which follow the four fixed inputs in vars.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using QFSW.QC;
using Archmage.DataStructure;

namespace Archmage.Combat
{
	public class ValueFunctionCreateBuffDamageModifier : ValueFunctionBase
	{
		public override string GetTypeName() => "CreateBuffDamageModifier";

		public ValueFunctionCreateBuffDamageModifier()
		{
			contract.label = "Create a Buff DamageModifier";
			contract.description = "Returns a BuffTemplate DamageModifier.";
			contract.AddText("Create a Buff DamageModifier with value ");
			contract.AddRequirement<EvaluateValue>("value");
			contract.AddText(", damage type ");
			contract.AddRequirement<string>("DamageType");
			contract.AddText(", modifier type ");
			contract.AddRequirement<string>("ModifierType");
			contract.AddText(", and ");
			contract.AddRequirement<int>("PrerequisiteCount");
			contract.AddText(" prerequisites: ");

			contract.deliverType = typeof(DamageModifierTemplate);
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			// The value input is only cast, not awaited, so the template keeps the expression
			// itself rather than its evaluated result.
			EvaluateValue value = vars[0] as EvaluateValue;
			string damageType = await Extract<string>(vars, 1, context);
			string modifierType = await Extract<string>(vars, 2, context);
			int prerequisiteCount = await Extract<int>(vars, 3, context);
			List<EvaluateValue> prerequisites = new List<EvaluateValue>();
			// Prerequisites start at index 4, after the four fixed inputs. With PrerequisiteCount
			// 2 the loop reads vars[4] and vars[5], and each is cast without being evaluated.
			for (var i = 4; i < prerequisiteCount + 4; i++)
			{
				prerequisites.Add(vars[i] as EvaluateValue);
			}
			return new DamageModifierTemplate
			{
				value = value,
				damageType = damageType,
				modifierType = modifierType,
				prerequisites = prerequisites
			};
		}
	}
}
