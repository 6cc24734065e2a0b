/*
 * Holds one candidate turn: a route, an ordered list of abilities and a target. EnemyTeam builds
 * these, labels each through PredictOutcomes, stores the EnemyBehavior priority, and runs the
 * chosen one with Execute. The constructor that is used decides whether the move comes before the
 * ability, after it, or alone.
 */
using System.Collections.Generic;
using System.Linq;
using Archmage.DataStructure;
using Defiance;

namespace Archmage.Combat
{
	public class TurnPossibility
	{
		public BattleGrid.Route route;
		public List<Ability> abilities;
		public BattleObject target;

		//filled later
		public int priority;
		public List<string> _outcomes;

		/// <summary>
		/// Set only by the act-then-move constructor, so PredictOutcomes judges the attack's row
		/// from the route's starting point, where the ability fires.
		/// </summary>
		bool isHitAndRun;

		public TurnPossibility(BattleGrid.Route route, Ability ability, BattleObject target, BattleObject me)
		{
			this.route = route;
			this.target = target;

			abilities = new List<Ability>();
			// A null ability leaves the list empty, so this possibility runs nothing, not even the
			// move.
			if (ability != null)
			{
				abilities.Add(new MoveAbility(route, me));
				abilities.Add(ability);
			}
		}

		public TurnPossibility(Ability ability, BattleGrid.Route route, BattleObject target, BattleObject me)
		{
			this.route = route;
			this.target = target;

			abilities = new List<Ability>();
			if (ability != null)
			{
				abilities.Add(ability);
				abilities.Add(new MoveAbility(route, me));

				isHitAndRun = true;
			}
		}

		public TurnPossibility(BattleGrid.Route route, BattleObject me)
		{
			this.route = route;

			abilities = new List<Ability>();
			abilities.Add(new MoveAbility(route, me));
		}

		/// <summary>
		/// A stunned object skips its turn in place, on a route that starts and ends at its own
		/// position, with itself as the target.
		/// </summary>
		public static TurnPossibility GetStunnedTurn(BattleObject battleObject)
		{
			return new TurnPossibility(new BattleGrid.Route(battleObject.Get<PositionComponent>().GetPosition()),
				new SkipTurnAbility(), battleObject, battleObject);
		}

		public async System.Threading.Tasks.Task Execute(Context context)
		{
			for (var i = 0; i < abilities.Count; i++)
			{
				var ability = abilities[i];
					
				// Each ability runs inside a tag named by its index ("0", then "1"), and that tag
				// closes before the next one opens.
				await context.RecordTag(i.ToString());
				await ability.Execute(context, target);
				await context.CloseTag();
			}
		}

		public List<string> PredictOutcomes(BattleGrid grid)
		{
			List<string> outcomes = new List<string>();

			//first, let's look for attacks.
			var attackAbilities = abilities.OfType<EnemyAbility>().ToList();

			foreach (var attackAbility in attackAbilities)
			{
				//the enemy is attacking an obstacle if:
				//it is hit by an ability that is aggressive
				//AND the target is an obstacle
				var isTargetObstacle = !(target.team?.IsPlayer() ?? false);
				if (isTargetObstacle && attackAbility.template.isHarmful)
				{
					outcomes.Add(TurnOutcomes.attackedObstacle);
				}
				else
				{
					var destination = isHitAndRun ? route.GetStartingPoint(grid) : route.GetDestination(grid);
					var isInPosition = attackAbility.template.idealRow == destination.position.y;
					var row = attackAbility.template.idealRow;
					// An idealRow of -1 means the ability has no preferred row, so it always
					// counts as in position.
					if (row == -1)
					{
						isInPosition = true;
					}

					// Tags are checked independently, so an ability tagged both Heavy and Unique
					// adds two outcomes.
					var tags = attackAbility.template.tags;
					if (tags.Contains("Charge"))
					{
						outcomes.Add(TurnOutcomes.usedChargedAttack);	
					}
				
					if (tags.Contains("ChargePreparation"))
					{
						outcomes.Add(TurnOutcomes.startChargingAttack);	
					}
				
					if (tags.Contains("Heavy"))
					{
						outcomes.Add(isInPosition ? TurnOutcomes.dealtHeavyDamageInPosition : TurnOutcomes.dealtHeavyDamageOutOfPosition);	
					}

					if (tags.Contains("Light"))
					{
						outcomes.Add(isInPosition ? TurnOutcomes.dealtLightDamageInPosition : TurnOutcomes.dealtLightDamageOutOfPosition);	
					}
				
					if (tags.Contains("Unique"))
					{
						outcomes.Add(TurnOutcomes.usedUniqueAbility);	
					}
				}
			}

			// Any positive cost adds the outcome once, and the size of the cost is not recorded.
			if (route.traversalCost > 0)
			{
				outcomes.Add(TurnOutcomes.goesThroughFire);
			}

			if (route.threatCost > 0)
			{
				outcomes.Add(TurnOutcomes.inThreatenedSpot);
			}

			var destinationSpot = route.GetDestination(grid);
			var startingSpot = grid.GetSpotAtPosition(route.startingPoint);
			var isCloserToFront = destinationSpot.IsCloserToFront(startingSpot);
			var isFurtherFromFront = destinationSpot.IsFurtherFromFront(startingSpot);
			
			if (isCloserToFront)
			{
				outcomes.Add(TurnOutcomes.closerToFront);
			}
			
			if (isFurtherFromFront)
			{
				outcomes.Add(TurnOutcomes.closerToBack);
			}

			// The outcomes are kept for later inspection, and the caller assigns priority
			// separately.
			_outcomes = outcomes;
			return outcomes;
		}

		public override string ToString()
		{
			var abilityNames = abilities.ToStringList(")(");
			if (target != null)
			{
				return $"({abilityNames}) - {target.name}[{priority}]";
			}
			else
			{
				return $"({abilityNames}) [{priority}]";
			}
		}
	}
}
