/*
 * Kingdom settings, ranging from Hell through Normal to Heaven.
 */
using UnityEngine;

namespace Archmage {
	public enum KingdomSettings {
		Hell,
		Normal,
		Heaven
	}
}
