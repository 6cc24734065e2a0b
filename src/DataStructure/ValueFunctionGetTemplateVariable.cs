/*
 * Reads a named custom variable from a TemplateWithEvaluates and can fall back to a supplied
 * value. GetValue evaluates the template and the key; if no template is found it logs an error and
 * yields null. Otherwise it picks the strict or the defaulting lookup, depending on whether a
 * fallback was given. GetRealType reports the type of the stored evaluate for the same key, so the
 * result type is known without evaluating the variable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Defiance;
using Archmage;
// DO NOT ALTER
namespace Archmage.DataStructure
{
	public class ValueFunctionGetTemplateVariable : ValueFunctionBase
	{
		public ValueFunctionGetTemplateVariable() : base()
		{
			this.contract.label = "Get Custom Template Variable";
			this.contract.description = "Returns a custom template variable's value.";
			this.contract.AddText("Get a variable from ");
			this.contract.AddRequirement<TemplateWithEvaluates>("Target");
			this.contract.AddText("named ");
			this.contract.AddRequirement<string>("Variable");
			this.contract.AddText(" with a fallback of ");
			this.contract.AddRequirement<object>("Value", optional: true);
			this.contract.AddText(".");
			this.contract.deliverType = typeof(object);
		}

		public override async Task<object> GetValue(List<DataStructure.Evaluate> vars, Context context)
		{
			// The key is extracted before the null check so that the error message can name the
			// variable being requested.
			var template = await Extract<TemplateWithEvaluates>(vars, 0, context);
			var key = await Extract<string>(vars, 1, context);
			if (template == null)
			{
				DLogger.Error($"No template could be accessed via {vars[0]}. Was trying to get {key}.\nContext: {context}");
				return null;
			}
			// SpecialValues.Undefined is passed as the default for optional slot 2 and works as a
			// sentinel. Getting it back means no fallback was supplied, which keeps an absent
			// fallback apart from an explicit null fallback.
			var defaultValue = await Extract<object>(vars, 2, context, SpecialValues.Undefined);
			if (defaultValue == SpecialValues.Undefined)
			{
				return template.GetInstanceValue<object>(key, context);
			}
			else
			{
				return template.GetInstanceValueOrDefault<object>(key, defaultValue, context);
			}
		}

		/// <summary>
		/// Resolves the type through the template's stored evaluate for the key rather than through
		/// the evaluated value.
		/// </summary>
		public override async Task<Type> GetRealType(List<DataStructure.Evaluate> vars, Context context)
		{
			var template = await Extract<TemplateWithEvaluates>(vars, 0, context);
			var key = await Extract<string>(vars, 1, context);
			return await template.GetEvaluateValue(key).GetRefType(context);
		}

		public override string GetTypeName() { return "GetTemplateVariable"; }
	}
}
