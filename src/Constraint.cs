/*
 * Base for quest constraints on one field of a QuestContext: IsAcceptable tests the field, Apply
 * can set it, SetOperand parses operand text, and CreateOpposite and CreateFallback derive related
 * constraints.
 */
using System.Collections.Generic;

namespace Archmage
{
	public abstract class Constraint
	{
		public string fieldName;
		public bool allowFallback;

		public abstract bool IsAcceptable(QuestContext context);
		public abstract void Apply(QuestContext context, List<Constraint> modifications);
		protected abstract string GetOperatorSymbol();
		protected abstract string GetOperand();
		public abstract void SetOperand(string text);
		public abstract Constraint CreateOpposite();
		public virtual Constraint CreateFallback() => null;

		public override string ToString()
		{
			// Prints a field "self.gold", symbol ">" and operand "5" as "self.gold > 5".
			return $"{fieldName} {GetOperatorSymbol()} {GetOperand()}";
		}

		public string GetRelatedField(QuestContext context)
		{
			var field = context.Get(fieldName);
			return field.ToString();
		}
	}
}
