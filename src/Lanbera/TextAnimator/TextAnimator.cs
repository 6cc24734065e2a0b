/*
 * Reveals TextMeshPro text character by character with per-character animations. SetText strips
 * the tags listed in customTags, passes other rich-text tags on to TextMeshPro, and builds one
 * CharData per shown character with its wait time, display type and animations, then rebuilds the
 * mesh and initialises each CharData from the matching characterInfo entry. UpdateManual, run from
 * Update when automatic, counts down the delay, activates characters a block at a time, advances
 * their animations, and fires the callback once the last character is shown and no finite
 * animation remains.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using System.Text.RegularExpressions;
using System.Text;
using System;
using Defiance;

namespace Lanbera.TextAnimator
{
    public class TextAnimator : MonoBehaviour, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// How far one reveal step goes: Char stops after each character, Word after a space or the
        /// last character, and Line does not stop by itself.
        /// </summary>
        public enum TextDisplayType
        {
            Char = 0,
            Word = 1,
            Line = 2,
        }

        private TMP_Text textComponent;
        private Canvas canvas;

        /// <summary>
        /// Base pause in seconds after each character before the next block; tags and punctuation
        /// scale it.
        /// </summary>
        public float defaultWaitTime = 0.015f;
        public TextAnimator.TextDisplayType defaultTextDisplayType = TextAnimator.TextDisplayType.Word;
        /// <summary>
        /// Created with Activator for every non-space character, so each type needs a parameterless
        /// constructor and must derive from Animation.
        /// </summary>
        public List<Type> defaultCharAppear = new List<Type> { typeof(AnimationAppearMoveIn), typeof(AnimationAppearFadeIn) };
        
        /// <summary>
        /// Must stay index-aligned with textInfo.characterInfo, so SetText creates entries only for
        /// characters TextMeshPro renders.
        /// </summary>
        List<CharData> charData = new List<CharData>();

        private System.Action<string> linkTextClickHandler;
        
        /// <summary>
        /// Called when link text is hovered over.
        /// </summary>
        private System.Action<string> linkTextHoverStartHandler;
        
        /// <summary>
        /// Called when link text is no longer hovered over.
        /// </summary>
        private System.Action linkTextHoverEndHandler;

        private System.Action callback;
        /// <summary>
        /// Invoked each time a Char or Word block ends while the delay is still positive.
        /// </summary>
        private System.Action callbackPerBlock;

        /// <summary>
        /// Set by a click; the next UpdateManual then reveals all remaining characters at once,
        /// with no start offset and no per-block callback.
        /// </summary>
        private bool displayAll;
        private float timeSinceStart;
        public bool automatic = true;
        public bool pauseForPunctuation = true;


        [HideInInspector] public float startTime;
        /// <summary>
        /// Written by TagDelay, TagSpeed and TagConstant while SetText builds each character;
        /// waitTime then becomes that character's delay.
        /// </summary>
        [HideInInspector] public float waitTime;
        [HideInInspector] public bool constant;

        /// <summary>
        /// Countdown to the next block; each revealed character adds its own delay, and a negative
        /// leftover is passed on as the animation start offset.
        /// </summary>
        float delay = 0f;

        // Maps tag names to tag classes.
        static readonly Dictionary<string, Type> customTags = new()
        {
            {"delay", typeof(TagDelay)},
            {"display", typeof(TagDisplay)},
            {"constant", typeof(TagConstant)},
            {"shake", typeof(TagShake)},
            {"shout", typeof(TagShout)},
            {"sing", typeof(TagSing)},
            {"speed", typeof(TagSpeed)}
        };

        void Awake()
        {
            canvas = GetComponentInParent<Canvas>();
        }

        #region Pointers

        private void OnMouseUp()
        {
        }

        bool textIsHovering;

        public void OnPointerEnter(PointerEventData pointerEventData)
        {
            textIsHovering = true;
        }

        public void OnPointerExit(PointerEventData pointerEventData)
        {
            textIsHovering = false;
        }

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            // Any click on the text reveals everything, even when no link handler is set.
            displayAll = true;
            if (linkTextClickHandler == null)
                return;
            var linkId = GetIntersectingLinkText(pointerEventData.position, pointerEventData.pressEventCamera);
            if (linkId.IsContent())
                linkTextClickHandler(linkId);
        }

        string hoveredText;

        /// <summary>
        /// Ends an active hover and drops every link handler, so they must be set again after
        /// re-enabling.
        /// </summary>
        private void OnDisable()
        {
            if (hoveredText.IsContent())
                linkTextHoverEndHandler?.Invoke();
            textIsHovering = false;
            hoveredText = null;
            linkTextClickHandler = null;
            linkTextHoverStartHandler = null;
            linkTextHoverEndHandler = null;
        }

        private void Update()
        {
            if (automatic)
                UpdateManual(Time.deltaTime);

            // Hover start fires whenever the link id under the pointer changes, including a move
            // straight from one link to another with no end call; end fires once the pointer
            // leaves all links or the text.
            var changed = false;
            if (textIsHovering)
            {
                var text = GetIntersectingLinkText(Input.mousePosition, canvas.worldCamera);
                if (text.IsContent())
                {
                    if (text != hoveredText)
                    {
                        hoveredText = text;
                        linkTextHoverStartHandler?.Invoke(text);
                    }
                }
                else if (hoveredText.IsContent())
                    changed = true;
            }
            else if (hoveredText.IsContent())
                changed = true;
            if (changed)
            {
                hoveredText = null;
                linkTextHoverEndHandler?.Invoke();
            }
        }

        private string GetIntersectingLinkText(Vector3 position, Camera camera)
        {
            var index = TMP_TextUtilities.FindIntersectingLink(textComponent, position, camera);
            // No link (-1), or any exception while reading the link info, yields null.
            try { return index != -1 ? textComponent.textInfo.linkInfo[index].GetLinkID() : null; }
            catch (Exception) { return null; }
        }

        public void SetLinkTextClickHandler(System.Action<string> handler)
        {
            linkTextClickHandler = handler;
        }

        public void SetLinkTextHoverStartHandler(System.Action<string> handler)
        {
            linkTextHoverStartHandler = handler;
        }

        public void SetLinkTextHoverEndHandler(System.Action handler)
        {
            linkTextHoverEndHandler = handler;
        }

        #endregion

        public void UpdateManual(float deltaTime)
        {
            // Nothing to do before SetText or after ClearText.
            if (charData.Count == 0) return;

            timeSinceStart += deltaTime;

            if (delay > 0 || displayAll)  //Opening animations, show next char after delay + animation
            {
                // The countdown stops once the last character is active, so later frames find
                // nothing left to activate.
                if (!charData[charData.Count - 1].active) delay -= deltaTime;
                // The overshoot becomes the start offset: with delay at -0.005, an animation using
                // ApplyAnimationOffset gets 0.005 s added to its first Update.
                var timeOffset = displayAll ? 0 : delay;
                if (delay <= 0 || displayAll)
                {
                    for (int i = 0, c = charData.Count; i < c; i++)
                    {
                        if (!charData[i].active)
                        {
                            charData[i].active = true;
                            // Adding rather than assigning keeps the leftover: -0.005 plus a 0.015
                            // character delay leaves 0.01 until the next block.
                            delay += charData[i].delay;

                            //Start animations
                            foreach (var anim in charData[i].animations)
                            {
                                anim.Start(timeOffset, timeSinceStart);
                            }

                            // A block ends only while the running delay is positive, so characters
                            // whose delay is zero join the current block.
                            if (delay > 0 && !displayAll)
                            {
                                //Display type
                                if (charData[i].displayType == TextDisplayType.Char)
                                {
                                    callbackPerBlock?.Invoke();
                                    break;
                                }
                                else if (charData[i].displayType == TextDisplayType.Word)
                                {
                                    // The space that ends a word is revealed together with that
                                    // word.
                                    if (IsSpace(charData[i].info.character) || i == charData.Count - 1)
                                    {
                                        callbackPerBlock?.Invoke();
                                        break;
                                    }

                                }
                                //Line is default
                            }
                        }
                    }
                }
            }

            var hasActiveAnimations = false;
            for (int i = 0, c = charData.Count; i < c; i++)
            {
                // Characters activate in order, so the active ones form a prefix and the scan can
                // stop at the first inactive one.
                if (!charData[i].active) break;

                for (int j = 0, c2 = charData[i].animations.Count; j < c2; j++)
                {
                    var animation = charData[i].animations[j];
                    animation.Update(deltaTime);

                    if (animation.cleanup)
                    {
                        // Index and count step back after RemoveAt so the following animation is
                        // not skipped.
                        charData[i].animations.RemoveAt(j);
                        c2 = c2 - 1;
                        j = j - 1;
                        if (j < 0) break;
                    }
                    else if (animation.continuous == false)
                    {
                        // Only unfinished non-continuous animations hold back the completion
                        // callback; shake and sing never do.
                        hasActiveAnimations = true;
                    }
                }
            }

            // Completion needs the last character revealed and every finite animation finished;
            // RunAndClearCallback then clears the callback so it fires once.
            if (callback != null && hasActiveAnimations == false && charData[charData.Count - 1].active)
            {
                RunAndClearCallback();
            }

            // Pushes this frame's edits from the mesh arrays so the colour and vertex changes are
            // drawn.
            textComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        public void ClearText()
        {
            // Finds the text component lazily, inactive children included, since this may run
            // before anything else has looked it up.
            if(textComponent == null)
                textComponent = gameObject.GetComponentInChildren<TMP_Text>(true);
            textComponent.text = "";
            charData.Clear();
        }

        public void RunAndClearCallback()
        {
            if (callback == null)
                return;
            callback();
            callback = null;
        }

        public void SetText(string input, System.Action callback = null, System.Action callbackPerBlock = null, bool append = false)
        {
            if(textComponent == null)
                textComponent = gameObject.GetComponentInChildren<TMP_Text>(true);
            // A new SetText replaces any pending callback without invoking it.
            this.callback = callback;
            this.callbackPerBlock = callbackPerBlock;

            // Empty input clears the display and fires the callback at once.
            if (input == null || input == "")
            {
                ClearText();
                RunAndClearCallback();
                return;
            }

            timeSinceStart = 0;
            displayAll = false;

            var inputString = new StringBuilder();
            var inputNormalString = new StringBuilder();

            var tags = new List<Tag>();
            charData.Clear();

            // A leading '+' is skipped and not shown.
            for (int i = input[0] == '+' ? 1 : 0, c = input.Length; i < c; i++)
            {
                if (input[i] == '<') 
                {
                    i++; // jumps past the opening bracket

                    // collects all characters until it finds a closing bracket
                    StringBuilder tagContent = new StringBuilder("<");

                    // If no '>' follows, the rest of the input is taken as tag content.
                    while (i < c && input[i] != '>')
                    {
                        tagContent.Append(input[i]);

                        i++;
                    }
                    // The name match below takes the first run without <, >, / or whitespace, so
                    // <shake strength="2"> and </shake> both give shake, while <color=#f00> gives
                    // color=#f00 and is passed through; lookups are case-sensitive.
                    tagContent.Append(">");

                    // gets the tag name from the tag content
                    string tagName = Regex.Match(tagContent.ToString(), @"[^<>/\s]+", RegexOptions.IgnoreCase).Value;

                    // only continues if the given tag name is in our tags dictionary
                    if (customTags.ContainsKey(tagName))
                    {
                        // add tag if it's not a closing tag
                        if (tagContent[1] != '/')
                        {
                            Tag tag = (Tag)Activator.CreateInstance(customTags[tagName]);
                            // Only double-quoted values match, as in strength="2"; an unquoted
                            // strength=2 is ignored.
                            MatchCollection matches = new Regex(@"(?<attribute>\S+)=""(?<value>.+?)""").Matches(tagContent.ToString());

                            foreach (Match match in matches)
                            {
                                GroupCollection groups = match.Groups;
                                tag.SetAttribute(groups["attribute"].Value, groups["value"].Value);
                            }

                            // A tag written as <delay/> has '/' just before '>', so it applies to
                            // one character.
                            if(tagContent[tagContent.Length - 2] == '/')
                            {
                                tag.selfClosing = true;
                            }

                            tags.Add(tag);
                            // Custom tags are taken out of the text and create no CharData,
                            // keeping charData aligned with what TextMeshPro renders.
                            continue;
                        }
                        else
                        {
                            // A closing tag pops the most recently opened tag whatever its name:
                            // in <shake><sing>x</shake>, the closing tag removes sing.
                            if (tags.Count == 0)
                            {
                                DLogger.Error(728, $"Closing tag {tagContent} found where no opening tag was present.", ErrorSeverity.Error, new[] { ProcessTag.Text });
                                // An unmatched closing tag logs an error and stops parsing, so the
                                // rest of the input is not shown.
                                break;
                            }
                            tags.RemoveAt(tags.Count - 1);
                            continue;
                        }
                    }
                    else
                    {
                        // adds the tag to the string as is, so it can be displayed properly in the text
                        inputString.Append(tagContent);

                        // Other rich-text tags yield no visible character, except sprite, which
                        // TextMeshPro renders as one character and so falls through to get a
                        // CharData; '*' in inputNormalString keeps the punctuation scan from
                        // treating it as punctuation.
                        if (tagName != "sprite")
                            continue;

                        inputNormalString.Append("*");
                    }
                }
                else // basic character parser
                {
                    // A backslash makes the next character literal. A backslash at the very end
                    // is shown as it is.
                    if (input[i] == '\\' && i + 1 < c) //Allow the user to input special characters, like quotation marks ("\", which seems like a common escape key, is what is escaped, but it does NOT appear onscreen).
                        i++;

                    inputNormalString.Append(input[i]);
                    inputString.Append(input[i]);
                }

                // For a sprite, character holds the closing '>'.
                var character = new CharData();
                character.textComponent = textComponent;
                character.character = input[i];
                // Reset before the tags run, so each character starts from constant false and
                // defaultWaitTime.
                constant = false;

                waitTime = defaultWaitTime;
                character.displayType = defaultTextDisplayType;

                //Gather tag info
                for (int j = 0, c2 = tags.Count; j < c2; j++)
                {
                    tags[j].ApplyToTextAnimator(this); //workaround. Timings are calculated before tags are set up
                    tags[j].ApplyToChar(character);

                    if(tags[j].selfClosing)
                    {
                        tags.RemoveAt(j);
                        c2--;
                        j--;
                    }
                }

                //Delay if text had punctuation
                if (pauseForPunctuation && constant == false && IsSpace(input[i]))
                {
                    // Walks back from the space just appended, skipping spaces, line breaks,
                    // quotes and tildes until it meets another character; index 0 is never
                    // checked.
                    for (int j = inputNormalString.Length - 1; j > 0; j--)
                    {
                        if (inputNormalString[j] == ' ' || inputNormalString[j] == '\n' || inputNormalString[j] == '\r' || inputNormalString[j] == '\"' || inputNormalString[j] == '\'' || inputNormalString[j] == '~') //String ends are not punctuation. weird glyphs, i guess
                        {
                            continue; //Keep going backwards. Maybe there's an ellipsis after a comma, for example, adding secret delays
                        }
                        else if (inputNormalString[j] == '!' || inputNormalString[j] == '.' || inputNormalString[j] == ':' || inputNormalString[j] == ';' || inputNormalString[j] == '?' || inputNormalString[j] == '-')
                        {
                            // The multiplier also scales tag changes already in waitTime; with the
                            // default 0.015, "Hi. " gives the space 0.375 s, and a comma before a
                            // closing quote gives 0.225 s.
                            waitTime *= 25; //MUCH LONGER for the above punctuation
                            break;
                        }
                        else if (inputNormalString[j] == ',')
                        {
                            waitTime *= 15; //slightly longer for comma
                            break;
                        }
                        else //the inputNormalString had other characters, so the last one wasn't punctuation and we should stop
                        {
                            break;
                        }
                    }
                }
                
                // Appear animations are added after any from tags, so they update after them each
                // frame.
                if (!IsSpace(input[i]))
                {
                    foreach (var charAppear in defaultCharAppear)
                    {
                        Animation newAnimation = (Animation)Activator.CreateInstance(charAppear);
                        newAnimation.data = character;
                        character.animations.Add(newAnimation);
                    }
                }

                character.delay = waitTime;
                charData.Add(character);
            }

            // TextMeshPro gets the text with its non-custom rich-text tags; the mesh is rebuilt
            // now so characterInfo and the mesh arrays match the new charData.
            textComponent.text = inputString.ToString();
            textComponent.ForceMeshUpdate();
            Canvas.ForceUpdateCanvases();

            // The first block waits one default interval before it appears.
            delay = defaultWaitTime;
            textComponent.GetParsedText();

            for (int i = 0, c = charData.Count; i < c; i++)
            {
                // Assumes charData[i] is the i-th parsed character; Init copies its colours and
                // runs each animation's Init, which hides and offsets the character before it is
                // drawn.
                charData[i].Init(textComponent.textInfo.characterInfo[i]);
            }

            // Pushes the hidden starting state, so the text first shows with its characters
            // hidden.
            textComponent.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
        }

        public static bool IsSpace(char character)
        {
            // '\0' counts as space along with space, CR and LF; such characters get no animations,
            // end Word blocks and trigger the punctuation check.
            return character == ' ' || character == '\r' || character == '\n' || character == '\0';
        }
    }
}
