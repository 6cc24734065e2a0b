/*
 * A value function made at run time from an existing EvaluateValue under a given type name. The
 * constructor sets the label and delivered type, and GetValue runs the wrapped value in a child
 * context named after the type name, whose ValueFunctionTargetArgs entry holds this call's
 * argument evaluates.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Defiance;

namespace Archmage.DataStructure
{
	/// <summary>
	/// A value function made at run time from an EvaluateValue; its own arguments reach the
	/// EvaluateValue through TargetArgs.
	/// </summary>
	public class ValueFunctionEvaluateValueAlias : ValueFunctionBase
	{
		private string typeName;
		private EvaluateValue aliasOf;
		private Type aliasType;

		internal ValueFunctionEvaluateValueAlias(string typeName, Evaluate aliasOf, Type aliasType)
		{
			this.typeName = typeName;
			this.aliasType = aliasType;
			contract.label = typeName;
			contract.deliverType = aliasType;

			// If aliasOf is not an EvaluateValue, an error is logged and aliasOf is left unset.
			if(aliasOf is EvaluateValue evaluateValue)
				this.aliasOf = evaluateValue;
			else
				DLogger.Error($"Tried to make an Alias of something that isn't an EvaluateValue when creating \"{typeName}\".");
		}

		public override async Task<object> GetValue(List<Evaluate> vars, Context context)
		{
			Context contextWithArgs = context.CreateChildContext(GetTypeName());
			// The args are set before the wrapped value is evaluated, so it can read them from the
			// child context.
			await contextWithArgs.Set<ValueFunctionTargetArgs>(vars);

			return await aliasOf.GetEvaluatedValue(contextWithArgs);
		}

		/// <summary>
		/// The type given at construction is reported whatever the arguments are.
		/// </summary>
		public override async Task<Type> GetRealType(List<Evaluate> vars, Context context)
		{
			return aliasType;
		}

		public override string GetTypeName()
		{
			return typeName;
		}
	}
}
