/*
 * Ways of learning: research, study or experimentation.
 */
using UnityEngine;

namespace Archmage {
	public enum LearnBy{
		Research,
		Study,
		Experimentation
	}
}
