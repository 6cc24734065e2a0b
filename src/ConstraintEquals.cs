/*
 * Equality constraint: Apply copies the expected value into the field, and IsAcceptable checks
 * that the field holds that value.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
	public class ConstraintEquals : Constraint
	{
		public ConstraintValue expectedNode;

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			var value = expectedNode.Get(context);
			context.Set(fieldName, value);
		}

		public override bool IsAcceptable(QuestContext context)
		{
			// A missing context or operand is logged and counts as not acceptable rather than
			// throwing.
			if (context == null)
			{
				DLogger.Error($"Tried to use null context in {nameof(ConstraintEquals)}", ProcessTag.Quests);
				return false;
			}

			if (expectedNode == null)
			{
				DLogger.Error($"Tried to use null {nameof(expectedNode)} in {nameof(ConstraintEquals)}", ProcessTag.Quests);
				return false;
			}

			var field = context.Get(fieldName);
			var expectedValue = expectedNode.Get(context);

			// Two nulls count as equal; a null field against a non-null value does not, and
			// otherwise the field's own Equals decides.
			if (field == null && expectedValue == null)
				return true;

			if (field == null && expectedValue != null)
				return false;

			return field.Equals(expectedValue);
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
			return "=";
		}

		public override Constraint CreateOpposite()
		{
			return new ConstraintEquals();
		}
	}
}
