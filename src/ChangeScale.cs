using System.Collections.Generic;
using UnityEngine;

public class ChangeScale : MonoBehaviour
{
    public List<GameObject> prefabsList;

    public float XScale;
    public float YScale;
    public float ZScale;

    // Use this for initialization
    void Start () 
    {
        // Overwrites each object's local scale with the same absolute values, once at start; a
        // null list or entry throws.
        foreach(GameObject prefab in prefabsList)
        {
            prefab.gameObject.transform.localScale = new Vector3(XScale, YScale, ZScale);
        }
    }
	
	// Update is called once per frame
	void Update () 
    {
		
	}
}
