/*
 * Requires the field to equal one of a list of options: Apply writes a randomly chosen option's
 * value, and IsAcceptable passes if any option matches.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
	public class ConstraintOneOf : Constraint
	{
		public List<ConstraintValue> options = new List<ConstraintValue>();

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			// With no options Apply leaves the field alone, while IsAcceptable returns false.
			if (options.None())
				return;

			var selectedOption = options.ChooseOne();
			var value = selectedOption.Get(context);
			context.Set(fieldName, value);
		}

		public override bool IsAcceptable(QuestContext context)
		{
			return options.Any(x => x.IsEqualTo(fieldName, context));
		}

		protected override string GetOperand()
		{
			return options?.ToStringList() ?? "???";
		}

		public override void SetOperand(string text)
		{
			// Text "a, b" yields two trimmed pieces; unparsable pieces are skipped, and results
			// are added to any options already in the list.
			var pieces = text.Split(",");
			foreach (var piece in pieces)
			{
				var option = ConstraintParser.ExtractValueFrom(piece.Trim());
				if (option != null)
				{
					options.Add(option);
				}
			}
		}

		protected override string GetOperatorSymbol()
		{
			return "is";
		}

		public override Constraint CreateOpposite()
		{
			DLogger.Error($"Inverting the {nameof(ConstraintOneOf)} is unsupported.");
			return null;
		}
	}
}
