/*
 * Ties a field to values from a factory pool: Apply writes a random pooled value into the field,
 * and IsAcceptable checks the field's current value against the pool.
 */
using System.Collections.Generic;
using System.Linq;
using Defiance;

namespace Archmage
{
	public class ConstraintFromPool : Constraint
	{
		public QuestVariableFactoryPool factoryPool;

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
			var generators = factoryPool.GeneratePool();
			var randomValue = generators.ChooseOne();
			context.Set(fieldName, randomValue);
		}

		public override bool IsAcceptable(QuestContext context)
		{
			// The pool is regenerated on each call rather than kept between Apply and
			// IsAcceptable.
			var generators = factoryPool.GeneratePool().ToList();
			var currentValue = context.Get(fieldName);

			return currentValue.IsOneOf(generators);
		}

		protected override string GetOperand()
		{
			return factoryPool?.ToString() ?? "???";
		}

		public override void SetOperand(string text)
		{
			throw new System.NotSupportedException();
		}

		protected override string GetOperatorSymbol()
		{
			return "from";
		}

		public override Constraint CreateOpposite()
		{
			return null;
		}
	}
}
