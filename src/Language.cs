/*
 * Languages, seven in all, with Elven at zero.
 */
using UnityEngine;

namespace Archmage {
	public enum Language {
		Elven,
		Common,
		Draconic,
		Primordial,
		DeepSpeech,
		Qualith,
		Varyan
	}
}
