/*
 * Moves a UI Text upward at speed units per second and fades it in at start. Once its anchored y
 * passes deathY, it fades the text out and destroys its GameObject two seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class IntroScroller : MonoBehaviour
{
    public float scrollTime = 3;
    public float speed = 40;
    public bool isScrolling = true;
    public float FadeDuration = 1.3f;

    /// <summary>
    /// Makes the exit run once, so the fade-out and timed Destroy start a single time while the
    /// text keeps moving above deathY.
    /// </summary>
    private bool dead = false;
    public float deathY = 1000;

    private RectTransform rt;

    private Text text;

    void Start()
    {
        text = transform.GetComponent<Text>();

        rt = transform.GetComponent<RectTransform>();
        FadeIn();
    }

    void Update()
    {
        rt.anchoredPosition = new Vector2(rt.anchoredPosition.x, rt.anchoredPosition.y + Time.deltaTime * speed);

        if (rt.anchoredPosition.y > deathY && !dead)
        {
            dead = true;
            FadeOut();
            Object.Destroy(transform.gameObject, 2);
        }
    }
    void StopScrolling()
    {
        isScrolling = false;
    }

    public void FadeIn()
    {
        StartCoroutine(Fade(text, 0.0f, 1.0f, FadeDuration, false));
    }

    public void FadeOut()
    {
        StartCoroutine(Fade(text, 1.0f, 0.0f, FadeDuration, false));
    }

    IEnumerator Fade(Text text, float start, float aValue, float aTime, bool deactivate)
    {
        float t = 0.0f;

        while (t < 1)
        {
            // t advances by deltaTime / aTime, so with FadeDuration 1.3 the alpha reaches its
            // target after about 1.3 s; a final step past 1 is clamped by Mathf.Lerp.
            t += Time.deltaTime * (1 / aTime);
            text.color = new Color(text.color.r, text.color.g, text.color.b, Mathf.Lerp(start, aValue, t));
            yield return null;
        }

        if (deactivate)
        {
            gameObject.SetActive(false);
        }
    }
}
