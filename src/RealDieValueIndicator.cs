/*
 * Marks one die face: while its trigger stays on a collider tagged "Table", the die's recorded
 * result becomes this face's SideValue.
 */
using UnityEngine;

namespace Archmage
{
	public class RealDieValueIndicator:MonoBehaviour
	{
		public int SideValue;

		RealDie realDie;
		void Start ()
		{
			realDie = transform.root.GetComponent<RealDie>();
		}

		void OnTriggerStay(Collider other){
			if (other.tag == "Table") {
				realDie.resultSideValue = SideValue;
			}
		}
	}
}
