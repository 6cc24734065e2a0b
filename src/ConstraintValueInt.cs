/*
 * Fixed integer operand; the field is read through GetInt for comparison and equality, so it is
 * compared as an int rather than a float.
 */
namespace Archmage
{
	public class ConstraintValueInt : ConstraintValueNumeric
	{
		public int value;

		public ConstraintValueInt(int value)
		{
			this.value = value;
		}

		public override int CompareTo(QuestContext context, string field)
		{
			// A field of 7 against value 5 gives a positive result, which GreaterThan accepts.
			return context.GetInt(field).CompareTo(value);
		}

		public override bool IsEqualTo(string field, QuestContext context)
		{
			return context.GetInt(field).Equals(value);
		}

		public override object Get(QuestContext context)
		{
			return value;
		}

		public override float GetFloat(QuestContext context)
		{
			return value;
		}

		public override int GetInt(QuestContext context)
		{
			return value;
		}

		public override string ToString()
		{
			return value.ToString();
		}
	}
}
