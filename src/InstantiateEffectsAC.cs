/*
 * Logs a message whenever particles collide with this object.
 */
using UnityEngine;

public class InstantiateEffectsAC : MonoBehaviour
{
    void OnParticleCollision(GameObject other)
    {
        Debug.Log("collide");
    }
}
