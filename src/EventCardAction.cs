/*
 * Actions an event card can trigger. None sits at zero.
 */
using UnityEngine;

namespace Archmage {
	public enum EventCardAction {
		None,
		CallPlayerAction,
		PlayerActionChoice,
		PlayerActionForceChoice,
		RollDice,
		StartBattleFromPatrol
	}
}
