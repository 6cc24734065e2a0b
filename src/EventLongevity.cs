/*
 * How long an event lasts, from forever down to a month.
 */
using UnityEngine;

namespace Archmage {
	public enum EventLongevity{
		Forever,
		ForADecade,
		ForAYear,
		ForAMonth
	}
}
