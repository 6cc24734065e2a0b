/*
 * Makes the die on this object's root play a sound whenever its trigger collider touches anything.
 */
using UnityEngine;

namespace Archmage
{
	public class RealDieSoundTrigger:MonoBehaviour
	{
		RealDie realDie;
		void Start ()
		{
			realDie = transform.root.GetComponent<RealDie>();
		}

		void OnTriggerEnter(Collider other){
			realDie.makeSound();
		}
	}
}
