/*
 * Base for code-only constraints with no operand: empty operand and symbol, operand text ignored,
 * and no opposite.
 */
namespace Archmage
{
	public abstract class ConstraintCustom : Constraint
	{
		public override void SetOperand(string text)
		{}

		protected override string GetOperand()
		{
			return "";
		}

		protected override string GetOperatorSymbol()
		{
			return "";
		}

		public override Constraint CreateOpposite()
		{
			return null;
		}
	}
}
