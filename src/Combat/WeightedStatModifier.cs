/*
 * Pairs a stat modifier with an integer weight, as a plain serializable record with no logic of
 * its own.
 */
using UnityEngine;
using Archmage.DataStructure;

using Debug = UnityEngine.Debug;

using System;

namespace Archmage.Combat {
	[Serializable]
	public class WeightedStatModifier {

		public StatModifier modifier = null;
		public int weight;

		public WeightedStatModifier(StatModifier modifier, int weight) {
			this.modifier = modifier;
			this.weight = weight;
		}
	}
}
