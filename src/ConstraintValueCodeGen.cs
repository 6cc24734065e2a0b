/*
 * Operand that refers to another context field by query, printed in brackets as "[query]".
 */
using Defiance;

namespace Archmage
{
	public class ConstraintValueCodeGen : ConstraintValue
	{
		public string localField;

		public ConstraintValueCodeGen(string field)
		{
			this.localField = field;
		}

		public override object Get(QuestContext context)
		{
			return context.Get(localField);
		}

		public override bool IsEqualTo(string field, QuestContext context)
		{
			// Both fields are read through the same context, so two fields that resolve to null
			// count as equal.
			var myValue = context.Get(localField);
			var otherValue = context.Get(field);
			// Value equality on objects, so boxed numbers that are equal compare
			// equal.
			return object.Equals(myValue, otherValue);
		}

		public override string ToString()
		{
			return "[" + localField + "]";
		}
	}
}
