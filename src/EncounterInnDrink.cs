using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Unity component with empty Start and Update; it holds no state and does nothing per frame.
    /// </summary>
    public class EncounterInnDrink : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {
            
        }

        // Update is called once per frame
        void Update()
        {
            
        }
    }
}
