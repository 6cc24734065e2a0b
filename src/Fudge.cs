/*
 * Randomly jitters the direct children of the object it sits on once, on Awake, drawing each
 * child's rotation and offset per axis between the min and max vectors.
 */
using System;
using UnityEngine;
using Defiance;

namespace Archmage {
	public class Fudge : MonoBehaviour {
		public string region = "";
		public Vector3 minRotation = Vector3.zero;
		public Vector3 maxRotation = Vector3.zero;
		public Vector3 minOffset = Vector3.zero;
		public Vector3 maxOffset = Vector3.zero;
		public Transform lookTarget;

		public void Awake() {
			System.Random random = utility.NewRandom();
			FudgeObject(random);
		}

		/// <summary>
		/// Rotates and moves each child by its own random amounts; a parent with no children is left
		/// as it is.
		/// </summary>
		public void FudgeObject(System.Random random) {
			// Enumerating a Transform yields only its direct children; grandchildren move only
			// along with their parent.
			foreach (Transform child in transform) {
				{
					float x = utility.RandomRangePrecision(random, minRotation.x, maxRotation.x, 1000);
					float y = utility.RandomRangePrecision(random, minRotation.y, maxRotation.y, 1000);
					float z = utility.RandomRangePrecision(random, minRotation.z, maxRotation.z, 1000);
					// Rotate runs first and both calls default to the child's local space, so the
					// offset is measured along the already-rotated axes.
					child.Rotate(x, y, z);
				}
				{ 
					float x = utility.RandomRangePrecision(random, minOffset.x, maxOffset.x, 1000);
					float y = utility.RandomRangePrecision(random, minOffset.y, maxOffset.y, 1000);
					float z = utility.RandomRangePrecision(random, minOffset.z, maxOffset.z, 1000);
					
					child.Translate(new Vector3(x, y, z));
				}
			}
		}
	}
}
