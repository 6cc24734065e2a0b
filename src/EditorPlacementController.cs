using System.Linq.Expressions;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
/// <summary>
/// Attach this to the ground using empty game object. Displays distance and scales based on y axis distance between gameobject and max scale. (with settings on each child component) 
/// </summary>
public class EditorPlacementController : MonoBehaviour
{
    public float BaseScale = 0.2f;

    float parentScale;

    /// <summary>
    /// While true, EditorPlacement children stop rescaling and re-sorting.
    /// </summary>
    public bool lockOn = false;
    public bool scaleOverride;

    public GameObject parentScaleObject;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (!Application.isPlaying)
        {
            parentScale = parentScaleObject.transform.localScale.x;
        }
    }

    public float getBaseScale()
    {
        // Only the parent's x scale is read, so the parent scale is taken as uniform: BaseScale
        // 0.2 with parent x 2 gives 0.4.
        return BaseScale * parentScaleObject.transform.localScale.x;
    }

    public float getDistanceScalar()
    {
        return parentScaleObject.transform.localScale.x;
    }
}
