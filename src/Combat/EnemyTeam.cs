using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Archmage.DataStructure;
using Defiance;
using UnityEngine;

namespace Archmage.Combat
{
	//MOVES
	//MOVING: lead with movement
	//STANDARD: standard action
	//ACTION: 1 point action, could be standard or not, etc.
	public class EnemyTeam : Team
	{
		/// <summary>
		/// Both ranges are passed to FindBestPaths. Walk routes can be combined with a standard
		/// action, but dash routes produce movement only.
		/// </summary>
		const int basicMoveRange = 1;
		const int dashMoveRange = 3;

		public override async Task<TurnPossibility> GetNextAction(BattleObject battleObject, Context context)
		{
			List<TurnPossibility> possibilities = new List<TurnPossibility>();

			var battle = await context.Get<ValueFunctionMyBattle, Battle>();
			var grid = battle?.grid;

			//actions can only happen:
			//after move
			//before move
			//before and after move
			//without move
			//And within a budget
			//budget can hold:
			//quick actions
			//quick actions and standard action

			var actionComponent = battleObject.Get<ActionComponent>();
			var behavior = actionComponent.behavior;
			
			// A stunned unit skips its turn without building or scoring any possibilities.
			if (battleObject.IsStunned())
			{
				return TurnPossibility.GetStunnedTurn(battleObject);
			}
			
			//worst case is that an encounter puts the enemy
			//adjacent to something it can attack, but is stuck in terrain
			//that is also adjacent to an enemy. In this case,
			//we WANT it to use the ability, but it's sadly not
			//in a position to acheive that. To make it still
			//choose that ability, we will make a second "immobilized"
			//possibility set.
			//Then we add "stayed in place and attacked" to the enemies, and
			//it might choose it if that would be its best bet.

			grid.UpdateDataMaps(battleObject, new GridMovement());

			await BuildPossiblityMatrix(possibilities, battleObject, battleObject.IsImmobilized(), grid, battleObject.context);
			
			PrioritizePossibilities(possibilities, behavior, grid, out int highestPriority);
			
			// Every scored option is kept on the component, highest priority first.
			actionComponent.pastPossibilities = possibilities.OrderByDescending(x => x.priority).ToList();

			// Only the options tied at the top priority go on to Take, which picks what is
			// returned.
			var finalList = possibilities.Where(x => x.priority == highestPriority).ToList().Take();

			return finalList;
		}

		async Task BuildPossiblityMatrix(List<TurnPossibility> possibilities, BattleObject battleObject, bool immobilized, BattleGrid grid, Context context)
		{
			var positionComponent = battleObject.Get<PositionComponent>();
			var currentSpot = positionComponent.currentSpot;

			var battle = await context.Get<ValueFunctionMyBattle, Battle>();

			var battleObjectAbilities = battleObject.Get<ActionComponent>()
				.abilities;
			var abilities = battleObjectAbilities;

			var standardActions = battleObjectAbilities.Where(x => x.IsStandardAction());
			var specialActions = battleObjectAbilities.Where(x => x.IsSpecialAction());

			//first we get a route that doesn't move
			var routeStayHere = new BattleGrid.Route(positionComponent.GetPosition());

			var walkableRoutes = grid.FindBestPaths(basicMoveRange, currentSpot, battleObject);
			var dashableRoutes = grid.FindBestPaths(dashMoveRange, currentSpot, battleObject);

			//then we go through all option combos
			//stationary
			//stationary specials
			//stationary maneuver + action
			foreach (var ability in abilities)
			{
				// Stationary options are built for every ability, special ones included, and are
				// still offered when the unit is immobilized.
				var allTargets = await ability.GetTargets(currentSpot, battleObject, battle);
				
				foreach (var target in allTargets)
				{
					var meetsPrereqs = await ability.MeetsPrerequisites(currentSpot, ability.ownerContext, target);
					if (meetsPrereqs)
					{
						var possibility = new TurnPossibility(routeStayHere, ability, target, battleObject);
						possibilities.Add(possibility);
					}
				}
			}

			//if paralized, we don't add anything after this
			if (immobilized)
			{
				return;
			}

			//options with movement:
			//moving specials
			//maneuver + moving action
			//maneuver + action + moving
			//apropos, using an action or maneuver mid-way isn't really something to consider,
			//yet. since no action can happen in the middle of a move.
			if (walkableRoutes.Count > 0)
			{
				foreach (var route in walkableRoutes)
				{
					foreach (var action in standardActions)
					{
						//if both are hostile, you could use the action in the middle.
						var destination = route.GetDestination(grid);
						
						// A route-then-act option. Targets and prerequisites are checked from the
						// destination.
						if (action.template.canMoveBefore)
						{
							//use it before
							var allTargets = await action.GetTargets(destination, battleObject, battle);
							foreach (var target in allTargets)
							{
								var meetsPrereqs = await action.MeetsPrerequisites(destination, action.ownerContext, target);
								if (meetsPrereqs)
								{
									var possibility = new TurnPossibility(route, action, target, battleObject);
									possibilities.Add(possibility);
								}
							}
						}

						// An act-then-move option. Targets and prerequisites are checked from the
						// current spot, because the action happens before the unit leaves.
						if (action.template.canMoveAfter)
						{
							var allTargets = await action.GetTargets(currentSpot, battleObject, battle);
							foreach (var target in allTargets)
							{
								var meetsPrereqs = await action.MeetsPrerequisites(currentSpot, action.ownerContext, target);
								if (meetsPrereqs)
								{
									var possibility = new TurnPossibility(action, route, target, battleObject);
									possibilities.Add(possibility);
								}
							}
						}
					}
				}
			}

			foreach (var route in dashableRoutes)
			{
				// Dash routes are added as pure movement and never include an action.
				possibilities.Add(new TurnPossibility(route, battleObject));
			}
		}

		void PrioritizePossibilities(List<TurnPossibility> possibilities, EnemyBehavior behavior, BattleGrid grid, out int highestPriority)
		{
			// Starts at -1 so that unranked options, which score -1, can still be chosen when
			// nothing ranks higher.
			highestPriority = -1;
			foreach (var possibility in possibilities)
			{
				var subOutcomes = possibility.PredictOutcomes(grid);
				var priority = behavior.GetPriority(subOutcomes);
				possibility.priority = priority;
				if (priority > highestPriority)
				{
					highestPriority = priority;
				}
			}
		}

		public override bool IsEnemy()
		{
			return true;
		}
	}
}
