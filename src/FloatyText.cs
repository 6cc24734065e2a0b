/*
 * Shows a short animated text popup. Setup sets the string, an optional tint and which Animator
 * bool to raise, and Update removes the parent object once the layer 0 animation nears its end.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class FloatyText : MonoBehaviour
{
    TextMeshProUGUI text;
    Animator anim;

    public enum Direction
    {
        Up,
        Down
    }

    public enum Location
    {
        Gold,
        Portrait,
        Date,
        Eventlog,
        Character,
        Health,
        Stamina,
        Center
    }

    [HideInInspector]
    public RectTransform rect;

    private void Awake()
    {
        text = GetComponent<TextMeshProUGUI>();
        anim = GetComponent<Animator>();
        rect = transform.parent.GetComponent<RectTransform>();
    }

    // Use this for initialization
    void Start()
    {

    }

    public void Setup(string s, Color color, Direction direction)
    {
        // Passing white keeps the text's current color instead of tinting it.
        if (color != Color.white)
        {
            text.color = color;
        }

        text.text = s;
        if (direction == Direction.Up)
        {
            anim.SetBool("Up", true);
        }
        else
        {
            anim.SetBool("Down", true);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 0.9f)
        {
            // Once past the 90% mark this runs every frame. The parent object, not this one, is
            // destroyed half a second later.
            Destroy(rect.gameObject, 0.5f);
        }
    }
}
