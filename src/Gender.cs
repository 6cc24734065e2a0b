/*
 * Gender values, with Any as a third choice besides Male and Female.
 */
using UnityEngine;

namespace Archmage {
	public enum Gender {
		Male,
		Female,
		Any
	}
}
