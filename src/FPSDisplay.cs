/*
 * Shows a smoothed frame time and frame rate in a TextMeshPro label on every frame.
 */
using UnityEngine;
using TMPro;

public class FPSDisplay : MonoBehaviour
{
    float deltaTime = 0.0f;
    public TMP_Text textTMP;


    void Update()
    {
        // Moves the average 10% toward this frame: 0.020 with a 0.030 s frame gives 0.021, shown
        // as "21.0 ms (48 fps)".
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        UpdateText();
    }

    void UpdateText()
    {
        float msec = deltaTime * 1000.0f;
        float fps = 1.0f / deltaTime;
        string text = string.Format("{0:0.0} ms ({1:0.} fps)", msec, fps); ;
        textTMP.text = text;
    }
}
