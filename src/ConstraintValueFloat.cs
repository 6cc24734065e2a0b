/*
 * Fixed float operand; Value is virtual so a subclass can compute it on each read.
 */
using System;

namespace Archmage
{
	public class ConstraintValueFloat : ConstraintValueNumeric
	{
		public virtual float Value { get; }

		public ConstraintValueFloat(float value)
		{
			Value = value;
		}

		public override int CompareTo(QuestContext context, string field)
		{
			// Sign of field against operand: a field of 5 with Value 3 gives a positive result.
			return context.GetFloat(field).CompareTo(Value);
		}

		public override bool IsEqualTo(string field, QuestContext context)
		{
			return context.GetFloat(field).Equals(Value);
		}

		public override object Get(QuestContext context)
		{
			return Value;
		}

		public override float GetFloat(QuestContext context)
		{
			return Value;
		}

		public override int GetInt(QuestContext context)
		{
			// The cast truncates toward zero: 2.7 gives 2, -2.7 gives -2.
			return (int)Value;
		}
	}
}
