/*
 * Operand naming a quest variable; Get and IsEqualTo both look the variable up on each call, so
 * later changes to it are seen.
 */
namespace Archmage
{
	public class ConstraintValueVariable<T> : ConstraintValue
	{
		public string variableName;

		public override bool IsEqualTo(string field, QuestContext context)
		{
			var expectedValue = context.quest.GetVariable<T>(variableName);
			var value = context.Get(field);
			// False when the field resolves to null.
			return value != null && value.Equals(expectedValue);
		}

		public override object Get(QuestContext context)
		{
			return context.quest.GetVariable<T>(variableName);
		}
	}
}
