/*
 * Accepts a positive comparison, the field above the operand: field 8 against 5 passes, 5 against
 * 5 fails.
 */
namespace Archmage
{
	public class ConstraintGreaterThan : ConstraintCompare
	{
		public override Constraint CreateOpposite()
		{
			return new ConstraintLessThan();
		}

		protected override string GetOperatorSymbol()
		{
			return ">";
		}
		protected override bool IsAcceptableInternal(int comparison)
		{
			return comparison > 0;
		}
	}
}
