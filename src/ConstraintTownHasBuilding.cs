/*
 * Checks that a town self has a given building type; non-town selves and the None type always
 * pass, and Apply does nothing.
 */
using System.Collections.Generic;

namespace Archmage
{
	public class ConstraintTownHasBuilding : ConstraintCustom
	{
		public BuildingType type;

		public override void Apply(QuestContext context, List<Constraint> modifications)
		{
		}

		public override bool IsAcceptable(QuestContext context)
		{
			var town = context.self as Town;
			if (town == null)
				return true;

			if (type == BuildingType.None)
			{
				return true;
			}

			return town.buildingTypes.Contains(type);
		}

		public override string ToString()
		{
			return $"{nameof(ConstraintTownHasBuilding)}: {type}";
		}
	}
}
