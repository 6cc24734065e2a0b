/*
 * Float operand computed from a formula string, parsed once on first use and evaluated with the
 * variable field at every read of Value.
 */
using Defiance;

namespace Archmage
{
	public class ConstraintValueFormula : ConstraintValueFloat
	{
		public string formula;
		public float variable;
		private FormulaParser.Token formulaNode;
		public override float Value => FormulaNode.Evaluate(FormulaParser.Mode.Regular, variable);
		public FormulaParser.Token FormulaNode
		{
			get
			{
				if (formulaNode == null)
				{
					formulaNode = FormulaParser.Parse(formula);
				}

				return formulaNode;
			}
		}

		public ConstraintValueFormula(string formula, float value) : base(value)
		{
			this.formula = formula;
		}
	}
}
