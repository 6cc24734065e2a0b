using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Do not destroy the referenced gameobject. Put this on the canvas. 
/// </summary>
public class DoNotDestroy : MonoBehaviour
{
    private void Awake()
    {
        // Unity applies this to the whole GameObject, which must be a root object to survive scene
        // loads.
        DontDestroyOnLoad(this);
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
