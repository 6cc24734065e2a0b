/*
 * Accepts a negative comparison, the field below the operand: field 3 against 5 passes, 5 against
 * 5 fails.
 */
namespace Archmage
{
	public class ConstraintLessThan : ConstraintCompare
	{
		public override Constraint CreateOpposite()
		{
			return new ConstraintGreaterThan();
		}

		protected override string GetOperatorSymbol()
		{
			return "<";
		}

		protected override bool IsAcceptableInternal(int comparison)
		{
			return comparison < 0;
		}
	}
}
