/*
 * Tags parsed out of the input text: TextAnimator creates one per opening tag, feeds every
 * attribute="value" pair to SetAttribute, then for each following character while the tag is open
 * calls ApplyToTextAnimator and ApplyToChar. A self-closing tag is applied to one character only.
 */
using Defiance;

namespace Lanbera.TextAnimator
{
    [System.Serializable]
    public class Tag
    {
        /// <summary>
        /// Set when the tag text ends in '/&gt;', so TextAnimator drops the tag after the next
        /// character.
        /// </summary>
        public bool selfClosing;

        public virtual void ApplyToTextAnimator(TextAnimator animator) { }
        public virtual void ApplyToChar(CharData data) { }
        public virtual void SetAttribute(string attribute, string value) { }

        /// <summary>
        /// Case-sensitive: only the exact strings false, 0 and null count as false, so "False" is
        /// true.
        /// </summary>
        public static bool IsTextTruthy(string text)
        {
            return text != "false" && text != "0" && text != "null";
        }
    }

    public class TagConstant : Tag
    {
        public bool state = true;

        public override void ApplyToTextAnimator(TextAnimator animator)
        {
            // TextAnimator resets constant to false before applying tags to each character; true
            // here suppresses the punctuation pause for that character.
            animator.constant = state;
        }

        public override void SetAttribute(string attribute, string value)
        {
            if(attribute == "state") state = IsTextTruthy(value);
        }
    }

    public class TagDelay : Tag
    {
        public float duration = 0.25f;

        public override void ApplyToTextAnimator(TextAnimator animator)
        {
            // waitTime starts at defaultWaitTime for each character, so with defaults every
            // character inside the tag waits 0.015 + 0.25 = 0.265 s.
            animator.waitTime += duration;
        }

        public override void SetAttribute(string attribute, string value)
        {
            if(attribute == "duration") duration = utility.ParseFloatSafely(value);
        }
    }

    public class TagDisplay : Tag
    {
        /// <summary>
        /// Stays Char when no type attribute is given.
        /// </summary>
        public TextAnimator.TextDisplayType type;

        public override void ApplyToChar(CharData character)
        {
            character.displayType = type;
        }

        public override void SetAttribute(string attribute, string value)
        {
            if(attribute == "type")
            {
                // Only Line/line and Word/word are recognised; any other value gives Char.
                if(value == "Line" || value == "line")
                    type = TextAnimator.TextDisplayType.Line;
                else if (value == "Word" || value == "word")
                    type = TextAnimator.TextDisplayType.Word;
                else
                    type = TextAnimator.TextDisplayType.Char;
            }
        }
    }

    public class TagShake : Tag
    {
        public float duration = 0.025f;
        public float strength = 1f;
        public float boundX = 0.05f;
        public float boundY = 0.0625f;

        public override void ApplyToChar(CharData data)
        {
            // Whitespace and '\0' characters get no shake.
            if (TextAnimator.IsSpace(data.character)) return;
            
            // A separate animation per character, so each one draws its own random targets.
            AnimationContinuousShake animation = new AnimationContinuousShake();
            animation.data = data;
            animation.duration = duration;
            animation.strength = strength;
            animation.boundX = boundX;
            animation.boundY = boundY;

            data.animations.Add(animation);
        }

        public override void SetAttribute(string attribute, string value)
        {
            // Attribute names are matched case-sensitively; unknown ones leave the defaults.
            switch (attribute)
            {
                case "duration":
                    duration = utility.ParseFloatSafely(value);
                    break;
                case "strength":
                    strength = utility.ParseFloatSafely(value);
                    break;
                case "boundX":
                    boundX = utility.ParseFloatSafely(value);
                    break;
                case "boundY":
                    boundY = utility.ParseFloatSafely(value);
                    break;
            }
        }
    }

    public class TagShout : Tag
    {
        public float duration = 0.25f;
        public float strength = 0.5f;

        public override void ApplyToChar(CharData data)
        {
            if (TextAnimator.IsSpace(data.character)) return;
            
            // The tag's values override the animation's own defaults of 2 s and strength 2 with
            // 0.25 s and 0.5.
            AnimationAppearShout animation = new AnimationAppearShout();
            animation.data = data;
            animation.duration = duration;
            animation.strength = strength;

            data.animations.Add(animation);
        }

        public override void SetAttribute(string attribute, string value)
        {
            switch (attribute)
            {
                case "duration":
                    duration = utility.ParseFloatSafely(value);
                    break;
                case "strength":
                    strength = utility.ParseFloatSafely(value);
                    break;
            }
        }
    }

    public class TagSing : Tag
    {
        public float duration = 1f;
        public float charOffset = 0.125f;
        public float boundY = 0.125f;

        public override void ApplyToChar(CharData data)
        {
            // Skipped spaces still count in info.index, so the wave phase follows character
            // positions.
            if (TextAnimator.IsSpace(data.character)) return;
            
            AnimationContinuousSing animation = new AnimationContinuousSing();
            animation.data = data;
            animation.duration = duration;
            animation.boundY = boundY;
            animation.charOffset = charOffset;

            data.animations.Add(animation);
        }

        public override void SetAttribute(string attribute, string value)
        {
            switch (attribute)
            {
                case "duration":
                    duration = utility.ParseFloatSafely(value);
                    break;
                case "charOffset":
                    charOffset = utility.ParseFloatSafely(value);
                    break;
                case "boundY":
                    boundY = utility.ParseFloatSafely(value);
                    break;
            }
        }
    }

    public class TagSpeed : Tag
    {
        public float rate = 1f;

        public override void ApplyToTextAnimator(TextAnimator animator)
        {
            // Tags apply in opening order, so <delay><speed rate="2"> gives (0.015 + 0.25) × 2 =
            // 0.53 s, while the reverse order gives 0.015 × 2 + 0.25 = 0.28 s.
            animator.waitTime *= rate;
        }

        public override void SetAttribute(string attribute, string value)
        {
            if(attribute == "rate") rate = utility.ParseFloatSafely(value);
        }
    }
}
