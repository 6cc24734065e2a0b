namespace Archmage
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Archmage.Bard.Shared;
    using Archmage.Materials;
    using Defiance;
    using DG.Tweening;
    using JetBrains.Annotations;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Playables;
    using UnityEngine.UI;

    /// <summary>
    /// Provides functionality to display and manipulate a character portrait image in the UserInterface.
    /// </summary>
    public class CharacterPortraitImage : MonoBehaviour, IPointerClickHandler
    {
        /// <summary>
        /// The character whose portrait we are drawing.
        /// </summary>
        private Character character;

        /// <summary>
        /// Gets or sets reference to our background image.
        /// </summary>
        [GetByTag("Background")]
        public Image imageBackground;

        /// <summary>
        /// Gets or sets reference to our clothing image.
        /// </summary>
        [GetByTag("Clothing")]
        public Image imageClothing;

        /// <summary>
        /// Gets or sets reference to our front-displayed accessory image.
        /// </summary>
        [GetByTag("AccessoryFront")]
        public Image imageAccessoryFront;

        /// <summary>
        /// Gets or sets reference to our back-displayed accessory image.
        /// </summary>
        [GetByTag("AccessoryBack")]
        public Image imageAccessoryBack;

        /// <summary>
        /// Gets or sets reference to our head image.
        /// </summary>
        [GetByTag("Head")]
        public Image imageHead;

        /// <summary>
        /// Gets or sets reference to our mouth.
        /// </summary>
        [GetByTag("Mouth")]
        public Image imageMouth;

        /// <summary>
        /// Gets or sets reference to our nose.
        /// </summary>
        [GetByTag("Nose")]
        public Image imageNose;

        /// <summary>
        /// Gets or sets reference to our facial hair.
        /// </summary>
        [GetByTag("FacialHair")]
        public Image imageFacialHair;

        /// <summary>
        /// Gets or sets reference to our old age facial hair.
        /// </summary>
        [GetByTag("FacialHairOld")]
        public Image imageFacialHairOld;

        /// <summary>
        /// Gets or sets the image showing character hair.
        /// </summary>
        [GetByTag("Hair")]
        public Image imageHair;

        /// <summary>
        /// Gets or sets the image showing character hair in the old age.
        /// </summary>
        [GetByTag("HairOld")]
        public Image imageHairOld;

        /// <summary>
        /// Gets or sets the image showing character wrinkles (young).
        /// </summary>
        [GetByTag("WrinklesYoung")]
        public Image imageWrinklesYoung;

        /// <summary>
        /// Gets or sets the image showing character wrinkles (old age).
        /// </summary>
        [GetByTag("WrinklesOld")]
        public Image imageWrinklesOld;

        /// <summary>
        /// Gets or sets the image showing character eyes.
        /// </summary>
        [GetByTag("Eyes")]
        public Image imageEyes;

        /// <summary>
        /// Gets or sets the image showing character eyebrows.
        /// </summary>
        [GetByTag("Eyebrows")]
        public Image imageEyebrows;

        /// <summary>
        /// Gets or sets a playable director for the dead portrait timeline.
        /// </summary>
        [GetByTag("PlayableDirector")]
        [SerializeField]
        public PlayableDirector playableDirector;

        /// <summary>
        /// Gets or sets the game object to enable after the playable director has finished.
        /// </summary>
        [GetByTag("DeceasedIndicator")]
        [SerializeField]
        public GameObject deceasedIndicatorGO;

        /// <summary>
        /// Gets or sets a value indicating whether the character portrait will show emotions.
        /// </summary>
        [Tooltip("If true, will update with the character's emotions. If false, will always display the neutral expression.")]
        public bool showEmotion = true;

        /// <summary>
        /// Gets or sets the default background to fall back on
        /// </summary>
        public string defaultBackground;

        /// <summary>
        /// Gets or sets a value indicating whether the player hasn't met that character.
        /// </summary>
        public bool isSilhouette = false;

        /// <summary>
        /// Gets or sets the portrait mask.
        /// </summary>
        [GetByTag("Mask")]
        public Mask mask;

        /// <summary>
        /// Brightness applied to darkened images of a silhouette.
        /// </summary>
        public float silhoueteDarkening = 0.2f;

        /// <summary>
        /// List of images to darken for silhouettes
        /// </summary>
        public Image[] darkenForSilhouette;

        /// <summary>
        /// List of images to be hidden for silhouettes
        /// </summary>
        public Image[] hideForSilhouette;

        /// <summary>
        /// Raised when the portrait is left clicked
        /// </summary>
        public event Action<Character> OnLeftClick;

        /// <summary>
        /// Raised when the portrait is right clicked
        /// </summary>
        public event Action<Character> OnRightClick;

        /// <summary>
        /// Awake is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
        }

        /// <summary>
        /// Connect this object to a new character.
        /// </summary>
        /// <param name="characterNew">A character to connect to.</param>
        public void ConnectToCharacter(Character characterNew)
        {
            // A fade running for the previous character would otherwise keep recolouring images
            // after the new character's portrait is drawn.
            if (this.sequence != null)
            {
                this.sequence.Kill();
                this.sequence = null;
            }
            
            // Stop listening to the old character.
            if (this.character != null)
            {
                // Unsubscribe from the old character first, or its events would keep redrawing
                // this portrait with the new character's data.
                this.character.OnPortraitUpdated -= this.UpdatePortrait;
                this.character.Personality.emotionalState.OnUpdate -= this.UpdatePortrait;
                this.character.OnMakeNewRelationship -= this.OnMakeNewRelationship;
            }

            // Attach us to our new character and start listening out for changes.
            this.character = characterNew;
            // characterNew must not be null; the subscriptions and UpdatePortrait below
            // dereference it.
            this.character.OnPortraitUpdated += this.UpdatePortrait;
            this.character.Personality.emotionalState.OnUpdate += this.UpdatePortrait;
            this.character.OnMakeNewRelationship += this.OnMakeNewRelationship;
            // Draw immediately, since the subscribed events only fire on later changes.
            this.UpdatePortrait();
        }

        /// <summary>
        /// Update the portrait to match emotion and age.
        /// </summary>
        /// <param name="age">The age from 0 (baby) to 120 (ancient).</param>
        /// <param name="emotion">The primary emotion to display.</param>
        /// <param name="generationStrategy">Behaviour to use if a new portrait should be generated.</param>
        public void UpdateToAgeAndEmotion(int age, Emotion emotion, Func<PortraitDisplayData> generationStrategy)
        {
            // Any exception while showing the override is logged and the generated portrait is
            // drawn instead, so a broken custom image never leaves the portrait blank.
            bool overrideCompleted = false;
            
            // Attempt to display a portrait override if this character has one specified.
            if (this.character?.portraitOverride != null)
            {
                try
                {
                    this.ShowPortraitOverride(this.character.portraitOverride);
                    overrideCompleted = true;
                }
                catch (Exception exc)
                {
                    DLogger.Error(
                        874,
                        string.Format(
                            "Error encountered when displaying portrait override for character {0}"
                                + " from file {1}.\nException: {2}\n",
                            this.character,
                            this.character.portraitOverride,
                            exc),
                        ErrorSeverity.Recoverable,
                        ProcessTag.Portrait);
                }
            }

            // Exit this function if we successfully overrode the portrait.
            // Otherwise, continue onwards to generating a portrait.
            if (overrideCompleted)
            {
                // Returning here also skips the emotion suffix, so override portraits never change
                // with emotion.
                return;
            }

            // An empty suffix makes the face sprite names resolve to their neutral variants.
            string emotionSuffix = "";
            
            // If we are not using `showEmotion`, don't add any emotional suffix. This will display the default emotion
            // variation.
            if (this.showEmotion)
            {
                emotionSuffix = PortraitGenerator.GetEmotionSuffixExt(emotion);
            }
            
            // Generate a display using the provided function.
            PortraitDisplayData DisplayData = generationStrategy.Invoke();
            // Ageing is applied after generation so the same generator output serves any age
            // passed in.
            DisplayData.UpdateAging(age);
            this.ShowGeneratedPortrait(DisplayData, emotionSuffix);
        }

        /// <summary>
        /// Update our portrait to match our character.
        /// </summary>
        public void UpdatePortrait()
        {
            // The silhouette flag must be set before drawing, because UpdatePortraitImageBySprite
            // reads it for every image.
            this.isSilhouette = !Game.Instance.player.Knows(this.character);
            
            this.UpdateToAgeAndEmotion(
                this.character.GetAge(),
                this.character.Personality.emotionalState.Get(),
                this.DefaultPortraitGenerate);

            // If the character is dead we play a dead portrait animation,
            // or if we already have played a dead portrait animation we freeze the portrait in it's final state.
            if (!this.character.IsAlive)
            {
                // The flag is stored on the character, so the death animation plays only once per
                // character across all portraits; later redraws jump to the last frame.
                if (this.character.hasShownDeadPortraitAnimation)
                {
                    this.SetFinalAnimationState();
                }
                else
                {
                    this.PlayDeathPortraitAnimation();
                    // Set after starting playback so every later UpdatePortrait call from events
                    // freezes the final state instead of replaying.
                    this.character.hasShownDeadPortraitAnimation = true;
                }
            }
            else
            {
                this.playableDirector.Stop();
                this.playableDirector.gameObject.SetActive(false);
                this.deceasedIndicatorGO.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Method that sets the final state of the deathportrait.
        /// </summary>
        public void SetFinalAnimationState()
        {
            this.playableDirector.gameObject.SetActive(true);
            this.deceasedIndicatorGO.gameObject.SetActive(true);
            // Pausing before seeking and evaluating shows the last frame without the director
            // advancing or finishing.
            this.playableDirector.Pause();
            this.playableDirector.time = this.playableDirector.duration;
            this.playableDirector.Evaluate();
        }

        /// <summary>
        /// Method that plays a dead animation.
        /// </summary>
        public void PlayDeathPortraitAnimation()
        {
            this.playableDirector.gameObject.SetActive(true);
            this.deceasedIndicatorGO.gameObject.SetActive(true);
            this.playableDirector.Play();
        }

        /// <summary>
        /// Algorithm for generating a portrait display for the associated character, based on their gender and age.
        /// This is the portrait that will be best approximated for the character.
        /// </summary>
        public PortraitDisplayData DefaultPortraitGenerate()
        {
            return PortraitGenerator.GenerateFromCharacter(this.character);
        }

        /// <summary>
        /// Draw the right "portrait face" using data from PortraitGenerator.
        /// </summary>
        /// <param name="portraitDisplayData">A struct containing data on what the portrait should look like.</param>
        /// <param name="emotionSuffix">The suffix to use to calculate face sprite names.</param>
        public void ShowGeneratedPortrait(PortraitDisplayData portraitDisplayData, string emotionSuffix = "")
        {

            // Sprite names are the base name plus the emotion suffix, e.g. base mouth name
            // followed by the suffix for the current emotion; with no suffix the base name alone
            // is used.
            string mouth = string.Format("{0}{1}", portraitDisplayData.mouth, emotionSuffix);
            string eyes = string.Format("{0}{1}", portraitDisplayData.eyes, emotionSuffix);
            string eyebrows = string.Format("{0}{1}", portraitDisplayData.brows, emotionSuffix);

            // Backgrounds can't be desaturated.
            this.UpdatePortraitImageBySprite(this.imageBackground, this.CreateImageData(portraitDisplayData.background));

            // Main face.
            this.UpdatePortraitImageBySprite(
                this.imageHead,
                this.CreateImageData(portraitDisplayData.head, portraitDisplayData.desaturateFace));

            // Wrinkles.
            this.UpdatePortraitImageBySprite(
                this.imageWrinklesYoung,
                this.CreateImageData(
                    portraitDisplayData.wrinklesYoung,
                    portraitDisplayData.desaturateFace,
                    portraitDisplayData.fadeWrinklesYoung));
            // Young and old wrinkle layers are drawn together, each with its own fade alpha, so
            // ageing can cross-fade between them.
            this.UpdatePortraitImageBySprite(
                this.imageWrinklesOld,
                this.CreateImageData(
                    portraitDisplayData.wrinklesOld,
                    portraitDisplayData.desaturateFace,
                    portraitDisplayData.fadeWrinklesOld));

            // Clothes.
            this.UpdatePortraitImageBySprite(
                this.imageClothing,
                this.CreateImageData(portraitDisplayData.clothing));

            // Mouth/nose/eyes.
            this.UpdatePortraitImageBySprite(
                this.imageMouth,
                this.CreateImageData(mouth, portraitDisplayData.desaturateFace));
            this.UpdatePortraitImageBySprite(
                this.imageEyes,
                this.CreateImageData(eyes, portraitDisplayData.desaturateFace));
            this.UpdatePortraitImageBySprite(
                this.imageNose,
                this.CreateImageData(portraitDisplayData.nose, portraitDisplayData.desaturateFace));
            this.UpdatePortraitImageBySprite(
                this.imageEyebrows,
                this.CreateImageData(eyebrows, portraitDisplayData.desaturateFace));

            // Cosmetics.
            this.UpdatePortraitImageBySprite(
                this.imageAccessoryBack,
                this.CreateImageData(portraitDisplayData.accessoryBack));

            // Facial hair.
            this.UpdatePortraitImageBySprite(
                this.imageFacialHairOld,
                this.CreateImageData(
                    portraitDisplayData.facialhairOld,
                    portraitDisplayData.desaturateFace,
                    portraitDisplayData.fadeOldHairIn));
            // Young hair and facial hair use the fade-out alpha while the old layers use the
            // fade-in alpha, giving a cross-fade as the character ages.
            this.UpdatePortraitImageBySprite(
                this.imageFacialHair,
                this.CreateImageData(
                    portraitDisplayData.facialhair,
                    portraitDisplayData.desaturateFace,
                    portraitDisplayData.fadeYoungHairOut));

            // Hair.
            this.UpdatePortraitImageBySprite(
                this.imageHair,
                this.CreateImageData(
                    portraitDisplayData.hair,
                    portraitDisplayData.desaturateFace,
                    portraitDisplayData.fadeYoungHairOut));
            this.UpdatePortraitImageBySprite(
                this.imageHairOld,
                this.CreateImageData(
                    portraitDisplayData.hairold,
                    portraitDisplayData.desaturateFace,
                    portraitDisplayData.fadeOldHairIn));

            // The front accessory is updated last of the layers; sibling order in the hierarchy,
            // not this call order, decides what is drawn on top.
            this.UpdatePortraitImageBySprite(
                this.imageAccessoryFront,
                this.CreateImageData(portraitDisplayData.accessoryFront));

            // Flip is applied after every layer is updated so the whole portrait mirrors as one.
            this.SetFlip(portraitDisplayData.flip);
        }

        /// <summary>
        /// Draws a portrait using an arbritrary image.
        /// </summary>
        /// <param name="portraitOverride">An image to draw.</param>
        public void ShowPortraitOverride(string portraitOverride)
        {
            this.ShowPortraitOverride(this.GetSpriteByPath(portraitOverride));
        }

        /// <summary>
        /// Draws a portrait using an arbritrary image.
        /// </summary>
        /// <param name="portraitOverride">An image to draw.</param>
        public void ShowPortraitOverride(Sprite portraitOverride)
        {
            // Draw the background.
            this.UpdatePortraitImageBySprite(
                this.imageBackground,
                this.CreateImageData(this.defaultBackground, 0, 1));

            // Draw the head image provided.
            this.UpdatePortraitImageBySprite(
                this.imageHead,
                this.CreateImageData(portraitOverride));

            // Hide any other images.
            this.HideImage(this.imageWrinklesYoung);
            // Every generated layer is hidden, so only the background and the override image
            // remain visible.
            this.HideImage(this.imageWrinklesOld);
            this.HideImage(this.imageClothing);
            this.HideImage(this.imageMouth);
            this.HideImage(this.imageEyes);
            this.HideImage(this.imageNose);
            this.HideImage(this.imageEyebrows);
            this.HideImage(this.imageAccessoryBack);
            this.HideImage(this.imageFacialHair);
            this.HideImage(this.imageFacialHairOld);
            this.HideImage(this.imageHair);
            this.HideImage(this.imageHairOld);
            this.HideImage(this.imageAccessoryFront);
            // Overrides are never mirrored, whatever flip a previous generated portrait left.
            this.SetFlip(false);
        }

        /// <summary>
        /// Flip the portrait horizontally.
        /// </summary>
        /// <param name="flip">Whether to flip or not.</param>
        private void SetFlip(bool flip)
        {
            // Abs keeps the current width magnitude and only sets its sign, so repeated calls
            // never compound the flip; y and z are reset to 1.
            float x = Mathf.Abs(this.transform.localScale.x) * (flip ? -1 : 1);
            this.transform.localScale = new Vector3(x, 1f, 1f);
        }

        private Sprite GetSpriteByPath(string imageName)
        {
            Sprite sprite = null;
            
            // Null or empty names yield a null sprite, which makes the matching layer hidden.
            if ((imageName != null) && (imageName != ""))
            {
                // Rooted paths are treated as custom portraits; everything else is looked up under
                // the game's own Portrait sprites.
                if (Path.IsPathRooted(imageName))
                {
                    // If this is a rooted path, i.e. an absolute path to a png, then
                    // we move it into a form that can be passed into the Sprite Cache.
                    // It will correctly lead the sprite cache to load the image from
                    // the "global" location rather than the sprite resources.

                    // The prefab will always be in "CustomPortraits" folder of the save file.
                    // See the PortraitBrowserUI root folder field.
                    string squashName = new Regex("[\\\\/]CustomPortraits[\\\\/]+(.+)").Match(imageName).Groups[1].Value.Replace(
                        "\\",
                        "/");

                    // We request the sprite with the fileType left null so we are not brute forcing the cache
                    // in order to guess which data type this is cached by.
                    sprite = SpriteCache.GetImage(
                        Application.persistentDataPath + "/CustomPortraits/" + squashName);
                }
                else
                {
                    // In this case, we are simply looking at one of the portrait sprites that
                    // came with the game. We request by their local URI, e.g. Portrait/Face/FaceKK
                    // fileType stays null so that no guesses are made about what this sprite is.
                    sprite = SpriteCache.GetImage("Portrait/" + imageName);
                }
            }

            return sprite;
        }

        private PortraitImageData CreateImageData(string imageName, float desaturate = 0, float alpha = 1)
        {
            Sprite sprite = this.GetSpriteByPath(imageName);
            return this.CreateImageData(sprite, desaturate, alpha);
        }

        private PortraitImageData CreateImageData(Sprite sprite = null, float desaturate = 0, float alpha = 1)
        {
            // The default alpha of 1 and desaturation of 0 give an untinted, fully coloured,
            // opaque image.
            return new PortraitImageData(sprite, desaturate, alpha);
        }

        /// <summary>
        /// Fades in portrait if this is the first time you meet the character
        /// </summary>
        /// <param name="payloadOnMakeNewRelationship">Payload.</param>
        private void OnMakeNewRelationship(Character.PayloadOnMakeNewRelationship payloadOnMakeNewRelationship)
        {
            // Only a relationship with the player reveals the portrait; relationships between
            // other characters leave it unchanged.
            if (payloadOnMakeNewRelationship.WithCharacter == Game.Instance.player)
            {
                this.FadeInPortrait();  
            }
        }

        /// <summary>
        /// Fade the hidden images in
        /// </summary>
        public void FadeInPortrait()
        {
            float start = 0.0f;
            float fadeInDuration = 0.5f;
            float imagesRevealDuration = 1.0f;

            // Only one fade may run at a time; killing the old sequence stops two tweens fighting
            // over the same Image colours.
            if (this.sequence != null)
            {
                this.sequence.Kill();
            }

            this.sequence = DOTween.Sequence();

            foreach (Image toSilhouette in this.hideForSilhouette)
            {
                Color toColor = new Color(
                    silhoueteDarkening,
                    silhoueteDarkening,
                    silhoueteDarkening,
                    1.0f);
                // Hidden images fade to the darkened colour with alpha 1, so they appear as a dark
                // shape before the reveal step brightens them.
                this.sequence.Insert(start, toSilhouette.DOColor(toColor, fadeInDuration));
            }

            foreach (Image toShow in this.darkenForSilhouette)
            {
                float targetAlpha = toShow.color.a;

                // An image that was also hidden for the silhouette has alpha 0 at this point, so
                // reading its current alpha would fade it to nothing; it is forced back to fully
                // opaque instead.
                if (this.hideForSilhouette.Contains(toShow))
                {
                    targetAlpha = 1f;
                }

                Color toColor = new Color(1.0f, 1.0f, 1.0f, targetAlpha);
                // Reveal steps start after the darkening steps end, so for the defaults images
                // first darken over 0.5 seconds and then brighten to full colour from 0.5 to 1.5
                // seconds.
                this.sequence.Insert(start + fadeInDuration, toShow.DOColor(toColor, imagesRevealDuration));
            }

            this.sequence.Play();
        }

        /// <summary>
        /// Hide an image.
        /// </summary>
        /// <param name="image">An image to hide.</param>
        private void HideImage(Image image)
        {
            image.gameObject.SetActive(false);
        }

        /// <summary>
        /// Update an image. If not provided an image path, hide the image.
        /// </summary>
        /// <param name="image">An image component to update.</param>
        /// <param name="portraitImageData">Import image data.</param>
        private void UpdatePortraitImageBySprite(Image image, PortraitImageData portraitImageData)
        {
            // A missing sprite hides the whole image object instead of showing an empty or white
            // box.
            if (portraitImageData.sprite == null)
            {
                this.HideImage(image);
                return;
            }

            float r = portraitImageData.recolor.r;
            float g = portraitImageData.recolor.g;
            float b = portraitImageData.recolor.b;
            float a = portraitImageData.recolor.a;

            // Silhouette handling applies only to images listed in hideForSilhouette or
            // darkenForSilhouette; an image in both ends up fully transparent and darkened, so it
            // stays invisible until FadeInPortrait restores its alpha.
            if (this.isSilhouette && this.hideForSilhouette.Contains(image))
            {
                a = 0.0f;
            }

            if (this.isSilhouette && this.darkenForSilhouette.Contains(image))
            {
                r = silhoueteDarkening;
                g = silhoueteDarkening;
                b = silhoueteDarkening;
            }

            Color recolor = new Color(r, g, b, a);
            // The object is reactivated here because HideImage or an earlier missing sprite may
            // have disabled it.
            image.gameObject.SetActive(true);
            image.sprite = portraitImageData.sprite;
            image.color = recolor;
            // The grayscale material is selected by desaturation amount, so layers with the same
            // amount share a material.
            image.material = MaterialCache.GetGrayScale(portraitImageData.desaturate);
        }

        /// <summary>
        /// Opens the character editor when you right click the portrait
        /// </summary>
        /// <param name="eventData">Event data.</param>
        public void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Right)
            {
                // Right click opens the character editor and consumes the event before listeners
                // are told; left click only notifies listeners.
                HUDController.Instance.OpenWindowCharacterEditor(this.character);
                eventData.Use();
                this.OnRightClick?.Invoke(this.character);
            }

            if (eventData.button == PointerEventData.InputButton.Left) {
                this.OnLeftClick?.Invoke(this.character);
            }
        }

        /// <summary>
        /// Kill anything to do with this object.
        /// </summary>
        private void OnDestroy()
        {
            // This script's destruction is sometimes triggered even after Game has been destroyed. There's no reason to
            // respond to character messages in the same update that Game is destroying itself, so we stop here instead.
            if (Game.Instance == null)
            {
                return;
            }

            // Stop any running sequence on our object.
            if (this.sequence != null)
            {
                this.sequence.Kill();
                this.sequence = null;
            }

            // Events
            // Stop listening to our character.
            if (this.character != null)
            {
                this.character.OnPortraitUpdated -= this.UpdatePortrait;
                this.character.OnMakeNewRelationship -= this.OnMakeNewRelationship;

                // Personality or its emotional state may already be gone at teardown, so this step
                // is guarded unlike the others.
                if (this.character.Personality?.emotionalState != null)
                {
                    this.character.Personality.emotionalState.OnUpdate -= this.UpdatePortrait;
                }
            }
        }

        /// <summary>
        /// Initializes this character portrait component.
        /// </summary>
        /// <returns>A new character portrait image component.</returns>
        public static CharacterPortraitImage Create()
        {
            // Includes inactive children, so the component is found even if the loaded prefab
            // starts disabled.
            return InstanceLoader.Load<GameObject>("UI/CharacterPortrait").GetComponentInChildren<CharacterPortraitImage>(true);
        }

        /// <summary>
        /// The sequence running.
        /// </summary>
        private Sequence sequence;

        /// <summary>
        /// Sprite data holder
        /// </summary>
        private class PortraitImageData
        {
            /// <summary>
            /// The current displayed sprite.
            /// </summary>
            public Sprite sprite;

            /// <summary>
            /// Scale of desaturation to apply.
            /// </summary>
            public float desaturate;

            /// <summary>
            /// Color to tint the sprite.
            /// </summary>
            public Color recolor;

            /// <summary>
            /// Initializes a new instance of the <see cref="PortraitImageData"/> class.
            /// </summary>
            /// <param name="sprite">The image.</param>
            /// <param name="desaturate">How much to desaturate the image (if any).</param>
            /// <param name="alpha">                How opaque the image should be, (0-1).</param>
            public PortraitImageData(Sprite sprite = null, float desaturate = 0, float alpha = 1)
            {
                this.sprite = sprite;
                this.desaturate = desaturate;
                // Tint is white, leaving sprite colours unchanged; only alpha varies, e.g. alpha
                // 0.5 gives half opacity.
                this.recolor = new Color(1, 1, 1, alpha);
            }
        }
    }
}
