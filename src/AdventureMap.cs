/*
 * Unity component whose Start and Update hooks have empty bodies.
 */
using UnityEngine;

namespace Archmage
{
    public class AdventureMap : MonoBehaviour
    {
        private void Start()
        {

        }

        private void Update()
        {
            
        }
    }
}
