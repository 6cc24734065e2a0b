/*
 * Inequality constraint against a parsed operand value, with null cases handled as the inverse of
 * the equality constraint.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
	/// <summary>
	/// Field must differ from the value; Apply clears the field when it holds that value.
	/// </summary>
	public class ConstraintNotEquals : Constraint
	{
		public ConstraintValue expectedNode;

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			// A null expected value never clears the field; after a match is cleared the field is
			// null while the expected value is not, so IsAcceptable then returns true.
			var value = expectedNode.Get(context);
			if (value != null && value.Equals(context.Get(fieldName)))
				context.Set(fieldName, null);
		}

		public override bool IsAcceptable(QuestContext context)
		{
			if (context == null)
			{
				DLogger.Error($"Tried to use null context in {nameof(ConstraintNotEquals)}", ProcessTag.Quests);
				return false;
			}

			if (expectedNode == null)
			{
				DLogger.Error($"Tried to use null {nameof(expectedNode)} in {nameof(ConstraintNotEquals)}", ProcessTag.Quests);
				return false;
			}

			var field = context.Get(fieldName);
			var expectedValue = expectedNode.Get(context);

			// Two nulls count as equal and fail; a null field against a non-null value passes;
			// otherwise the field's Equals decides, negated.
			if (field == null && expectedValue == null)
				return false;

			if (field == null && expectedValue != null)
				return true;

			return !field.Equals(expectedValue);
		}

		protected override string GetOperand()
		{
			return expectedNode?.ToString() ?? "???";
		}

		public override void SetOperand(string text)
		{
			expectedNode = ConstraintParser.ExtractValueFrom(text);
		}

		protected override string GetOperatorSymbol()
		{
			return "!=";
		}

		public override Constraint CreateOpposite()
		{
			return new ConstraintNotEquals();
		}
	}
}
