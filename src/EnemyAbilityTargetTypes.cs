/*
 * Who an enemy ability may target, including the enemy itself.
 */
using UnityEngine;

namespace Archmage {
	public enum EnemyAbilityTargetTypes {
		player,
		companion,
		battleobject,
		ally,
		anyEnemy,
		self
	}
}
