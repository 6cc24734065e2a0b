/*
 * Numeric range constraint: IsAcceptable checks that the field lies between min and max, and Apply
 * writes a random float from that range into the field.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Defiance;

namespace Archmage
{
	public class ConstraintBetween : Constraint
	{
		public ConstraintValueNumeric min;
		public ConstraintValueNumeric max;
		private Regex rangeRegex = new Regex(@"\[([^,]+),([^,]+)\]");

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			// Both bounds are evaluated against the context on each call, so bounds that read
			// other fields follow their current values.
			var value = utility.RandomRange(min.GetFloat(context), max.GetFloat(context));
			context.SetFloat(fieldName, value);
		}

		public override bool IsAcceptable(QuestContext context)
		{
			float value = context.GetFloat(fieldName);
			return value.Between(min.GetFloat(context), max.GetFloat(context));
		}

		protected override string GetOperand()
		{
			return $"[{min}, {max}]";
		}

		public override void SetOperand(string text)
		{
			// Text "[1,5]" yields groups "1" and "5"; text without a match passes empty strings to
			// the parser.
			var match = rangeRegex.Match(text);
			min = ConstraintParser.ExtractNumericFrom(match.Groups[1].Value);
			max = ConstraintParser.ExtractNumericFrom(match.Groups[2].Value);
		}

		protected override string GetOperatorSymbol()
		{
			return "between";
		}

		public override Constraint CreateOpposite()
		{
			return null;
		}
	}
}
