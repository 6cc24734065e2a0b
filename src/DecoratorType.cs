/*
 * Decorator kinds. Nothing sits at zero and is the unset value.
 */
using UnityEngine;

namespace Archmage {
	public enum DecoratorType {
		Nothing,
		Fountain,
		Money,
		Potion,
		Posion
	}
}
