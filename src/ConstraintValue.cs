/*
 * Operand of a constraint: yields a value and tests equality with a named field.
 */
namespace Archmage
{
	public abstract class ConstraintValue
	{
		public abstract bool IsEqualTo(string field, QuestContext context);
		public abstract object Get(QuestContext context);
	}
}
