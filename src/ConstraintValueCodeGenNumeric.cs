namespace Archmage
{
	/// <summary>
	/// Numeric lookup of another field. CompareTo returns the other field compared with this one,
	/// as the literal values do.
	/// </summary>
	public class ConstraintValueCodeGenNumeric : ConstraintValueNumeric
	{
		public string localField;

		public ConstraintValueCodeGenNumeric(string field)
		{
			localField = field;
		}

		public override int CompareTo(QuestContext context, string field)
		{
			var myValue = context.GetFloat(localField);
			var otherValue = context.GetFloat(field);
			return otherValue.CompareTo(myValue);
		}

		public override object Get(QuestContext context)
		{
			return context.Get(localField);
		}

		public override float GetFloat(QuestContext context)
		{
			return context.GetFloat(localField);
		}

		public override int GetInt(QuestContext context)
		{
			// Truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
			return (int)context.GetFloat(localField);
		}

		public override bool IsEqualTo(string field, QuestContext context)
		{
			var myValue = context.GetFloat(localField);
			var otherValue = context.GetFloat(field);
			// Compares the numeric values of both fields.
			return myValue == otherValue;
		}

		public override string ToString()
		{
			return "[" + localField + "]";
		}
	}
}
