/*
 * Numeric operand: CompareTo returns the sign of the named field relative to this operand.
 */
namespace Archmage
{
	public abstract class ConstraintValueNumeric : ConstraintValue
	{
		public abstract int CompareTo(QuestContext context, string field);
		public abstract float GetFloat(QuestContext context);
		public abstract int GetInt(QuestContext context);
	}
}
