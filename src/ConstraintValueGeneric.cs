/*
 * Fixed operand of any type; IsEqualTo returns false whenever the field resolves to null, and
 * otherwise uses the field value's Equals.
 */
namespace Archmage
{
	public class ConstraintValueGeneric<T> : ConstraintValue
	{
		public T value;

		public ConstraintValueGeneric(T value)
		{
			this.value = value;
		}

		public override bool IsEqualTo(string field, QuestContext context)
		{
			var otherValue = context.Get(field);
			if (otherValue == null)
				return false;

			return otherValue.Equals(value);
		}

		public override object Get(QuestContext context)
		{
			return value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
