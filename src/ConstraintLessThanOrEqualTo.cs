/*
 * Accepts a comparison of zero or less, so a field equal to the operand passes; its opposite is
 * GreaterThanOrEqualTo.
 */
namespace Archmage
{
	public class ConstraintLessThanOrEqualTo : ConstraintCompare
	{
		public override Constraint CreateOpposite()
		{
			return new ConstraintGreaterThanOrEqualTo();
		}

		protected override string GetOperatorSymbol()
		{
			return "<=";
		}

		protected override bool IsAcceptableInternal(int comparison)
		{
			return comparison <= 0;
		}
	}
}
