/*
 * Accepts a comparison of zero or more, so a field equal to the operand passes; its opposite is
 * LessThanOrEqualTo.
 */
namespace Archmage
{
	public class ConstraintGreaterThanOrEqualTo : ConstraintCompare
	{
		public override Constraint CreateOpposite()
		{
			return new ConstraintLessThanOrEqualTo();
		}

		protected override string GetOperatorSymbol()
		{
			return ">=";
		}

		protected override bool IsAcceptableInternal(int comparison)
		{
			return comparison >= 0;
		}
	}
}
