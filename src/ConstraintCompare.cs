/*
 * Shared base for ordering constraints: the operand gives the sign of the field compared with it,
 * and each subclass maps that sign to acceptance.
 */
using System.Collections.Generic;
using Defiance;

namespace Archmage
{
	public abstract class ConstraintCompare : Constraint
	{
		public ConstraintValueNumeric value;

		protected abstract bool IsAcceptableInternal(int comparison);

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			// Ordering constraints can only be checked; Apply logs an error and leaves the context
			// unchanged.
			DLogger.Error("Can't call Apply() on a comparison constraint.");
		}

		public override bool IsAcceptable(QuestContext context)
		{
			var comparison = value.CompareTo(context, fieldName);
			return IsAcceptableInternal(comparison);
		}

		protected override string GetOperand()
		{
			return value?.ToString() ?? "???";
		}

		public override void SetOperand(string text)
		{
			value = ConstraintParser.ExtractNumericFrom(text);
		}
	}
}
