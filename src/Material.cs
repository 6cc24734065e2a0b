/*
 * Material kinds: cloth, leather, plate, chainmail, or Other at zero. Inside the Archmage
 * namespace this name takes precedence over UnityEngine.Material.
 */
using UnityEngine;

namespace Archmage {
	public enum Material {
		Other,
		Cloth,
		Leather,
		Plate,
		Chainmail
	}
}
