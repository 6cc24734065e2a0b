/*
 * Declares an empty Unity component with no fields or behaviour of its own.
 */
using UnityEngine;

namespace Archmage
{
    public class BattleObjectScript : MonoBehaviour
    {
    }

}
