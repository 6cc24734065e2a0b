/*
 * Eight ethics listed in pairs, such as Truth then Deception, valued 0 to 7.
 */
using UnityEngine;

namespace Archmage {
	public enum Ethic
	{
		Agape,
		Wrath,
		Truth,
		Deception,
		Humility,
		Pride,
		Sacrifice,
		Desire,
	}
}
