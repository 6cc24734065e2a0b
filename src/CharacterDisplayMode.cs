/*
 * How a character is shown. NONE sits at zero and is the default value.
 */
using UnityEngine;

namespace Archmage {
	public enum CharacterDisplayMode {
		NONE,
		STANDARD,
		RELATIONSHIP,
		ACCOMPANY
	}
}
