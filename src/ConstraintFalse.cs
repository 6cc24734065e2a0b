/*
 * Constraint that is never acceptable; Apply changes nothing, so applying it cannot make it pass,
 * and its opposite is another ConstraintFalse.
 */
using System.Collections.Generic;

namespace Archmage
{
	public class ConstraintFalse : Constraint
	{
		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
		}

		public override Constraint CreateOpposite()
		{
			return new ConstraintFalse();
		}

		public override bool IsAcceptable(QuestContext context)
		{
			return false;
		}

		public override void SetOperand(string text)
		{
		}

		protected override string GetOperand()
		{
			return "";
		}

		protected override string GetOperatorSymbol()
		{
			return "";
		}
	}
}
