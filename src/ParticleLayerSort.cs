using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On start, inherit sort layer from this game object. 
/// </summary>
public class ParticleLayerSort : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        SpriteRenderer sprite = GetComponent<SpriteRenderer>();
        // The particles take the sprite's layer and order, so they draw with it; needs a
        // SpriteRenderer and a ParticleSystem on this object.
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerID = sprite.sortingLayerID;
        GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingOrder = sprite.sortingOrder;
    }
}
