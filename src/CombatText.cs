/*
 * Floating text label. When GoAway runs as a coroutine, it waits DisplayTime seconds, fades the
 * text and background alpha to zero over FadeTime, then destroys its GameObject. With the defaults
 * that takes 4.5 seconds in total.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Archmage {
public class CombatText : MonoBehaviour
{

    private Text text;
    private Image background;
    private RectTransform rect;

    public float FadeTime = 1.5f;
    public float DisplayTime = 3;
    public float yOffset = -20f;

    void Awake() {
        background = GetComponent<Image>();
        text = GetComponentInChildren<Text>();
        rect = GetComponent<RectTransform>();
    }

    public IEnumerator GoAway ()
    {
        yield return new WaitForSeconds( DisplayTime );
        text.CrossFadeAlpha(0.0f, FadeTime, false);
        background.CrossFadeAlpha(0.0f, FadeTime, false);
        yield return new WaitForSeconds(FadeTime);
        Destroy(gameObject);
    }
}
}
