using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
/// <summary>
/// This is here so that the tower scene can still be edited after scene creation. It scales all components to the appearance they have
/// in the scene preview. 
/// </summary>
public class EditorPlacement : MonoBehaviour
{
    public bool ySortingOn;

    public EditorPlacementController controller;

    SpriteRenderer spriteRenderer;


    private float scalefactor = .0015f;
    public bool scale = true;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void YSorting(float layerNumber = 0)
    {
        if(ySortingOn && spriteRenderer)
        transform.position = new Vector3(transform.position.x, transform.position.y, layerNumber);
    }

    void Update()
    {
        // Only in edit mode while the controller is unlocked, so play mode never rescales.
        if (!Application.isPlaying && !controller.lockOn)
        {
            float y = Mathf.Abs((controller.transform.position - transform.position).y);

            if(scale)
            {
                // Scale grows with vertical distance: base 0.2 with parent scale 1 and y 100 gives
                // 0.2 + 0.15 = 0.35.
                float scalelevel = (controller.getBaseScale() + (scalefactor * y)) ;

                transform.localScale = new Vector3(scalelevel, scalelevel, scalelevel);
            }
           
            // Applied after the distance scale, so the override wins and ignores the parent scale.
            if (controller.scaleOverride)
                transform.localScale = new Vector3(controller.BaseScale, controller.BaseScale, controller.BaseScale);

            if (ySortingOn)
                YSorting(-y/1000);
        }
    }
}
