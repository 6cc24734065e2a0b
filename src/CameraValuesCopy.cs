using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Copies camera values to another camera.
/// </summary>
public class CameraValuesCopy : MonoBehaviour
{
    public Camera copyCamera;
    Camera thisCamera;

    // Use this for initialization
    void Start()
    {
        thisCamera = GetComponent<Camera>();
        // Copied once here so the first frame already matches, before Update runs.
        thisCamera.orthographicSize = copyCamera.orthographicSize;
    }

    // Update is called once per frame
    void Update()
    {
        thisCamera.orthographicSize = copyCamera.orthographicSize;
        // Aspect is copied every frame, so this camera follows copyCamera's changes.
        thisCamera.aspect = copyCamera.aspect;
    }
}
