using UnityEngine;
using UnityEngine.UI;

public class FadeDestroy : MonoBehaviour
{

    public float fadeTime = 1.5f;

    private Image image;


    // Use this for initialization
    void Awake()
    {
        // Cached in Awake so Start can use it.
        image = GetComponent<Image>();
    }

    void Start()
    {
        image.CrossFadeAlpha(0, fadeTime, false);
        // Destroyed after fadeTime, when the fade has reached zero alpha.
        Destroy(gameObject, fadeTime);
    }

    // Update is called once per frame
    void Update()
    {

    }


}
