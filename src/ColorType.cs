/*
 * Named color choices. Default sits at zero and is the enum's default value.
 */
using UnityEngine;

namespace Archmage {
	public enum ColorType{
		Default,
		Red,
		Green,
		White,
		Yellow,
		Purple
	}
}
