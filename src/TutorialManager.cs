/*
 * Displays tutorial and event cards one at a time behind an interaction blocker. Event cards go
 * through QueueEventCard, where PreProcessCard resolves or rejects dice-roll cards. Valid cards
 * are queued, and ProcessQueue shows the next one only when none is active. Tutorial cards arrive
 * by the CreateTutorialCard broadcast and skip the queue. They leave currentEventCardData null, so
 * they are dismissed through CardClicked rather than ButtonClicked. ShowCurrentCard and
 * HideCurrentCard drive the animator's isVisible flag, or the card object itself when there is no
 * animator, and also toggle the focus mask.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Defiance;
namespace Archmage {

    // To create an Event using the TutorialManager you have to make a call to "CreateTutorialCard"
    /*
     USAGE:
     * MOVE THE POSITION OF THE TEXT BOX:
     * Vector3 textBoxPosition = new Vector3();
     * Vector3 focusPosition = new Vector3();
     * textBoxPosition.Set(0, -350, 0);
     * Messenger<EventCardData, Vector3, Vector3>.Broadcast(Events.CreateTutorialCard, eventCardData, textBoxPosition, focusPosition);
    */
    public class TutorialManager :MonoBehaviour {

        /// <summary>
        /// Created in Awake, so nothing may be queued before Awake has run.
        /// </summary>
        [HideInInspector]
        public Queue<EventCardData> queue;
        public EventCardData currentEventCardData;
        bool isCardAnimating = false;

        public TextMeshProUGUI title;
        public TextMeshProUGUI description;

        public TextMeshProUGUI resultLeft;
        public TextMeshProUGUI resultRight;

        // The things we either add to ex: 18 sagacity or substract if it was negative
        public TextMeshProUGUI totalLeft;
        public TextMeshProUGUI totalRight;

        public TextMeshProUGUI difficulty;

        public Image cardImage;

        public Image lineTop;
        public Image lineBottom;

        // Card prefab gameObject inside which we create buttons and other stuff
        public GameObject cardGameObject;

        // Card prefab gameObject inside which we create buttons and other stuff
        public Transform buttonParentTransform;

        // Stops interaction while cards are being animated and displayer
        public Image interactionBlockerImage;

        // Placeholder for finer button definitions
        protected List<Tuple<string, Action<object>>> buttonData;

        /// <summary>
        /// A card counts as active only while currentEventCardData is set; HideCurrentCard clears
        /// it.
        /// </summary>
        public bool IsCardActive { get { return (currentEventCardData != null); } }

        protected Animator animator;

        public GameObject FocusGameobject;

        protected void Awake() {
            queue = new Queue<EventCardData>();
            // The true argument includes inactive children, so the animator is found even if its
            // object starts disabled.
            animator = GetComponentInChildren<Animator>(true);
            interactionBlockerImage.enabled = false;
        }

        protected void QueueEventCard(EventCardData evc) {

            PreProcessCard(evc);
            // isValidForQueue is false after PreProcessCard whenever the roll was already handled
            // or the card has no callback.
            if (evc.isValidForQueue) {
                queue.Enqueue(evc);
                ProcessQueue();
            }
        }

        protected void PreProcessCard( EventCardData eventCardData) {

            // Cards with any other action pass through unchanged, keeping whatever isValidForQueue
            // they arrived with.
            if (eventCardData.eventCardAction == EventCardAction.RollDice) {
                var callback = eventCardData.onRollDice;
                if (callback == null) {
                    DLogger.Error("No callback for rolling dice. Ignoring this card.", ProcessTag.EventMaster);
                    eventCardData.isValidForQueue = false;
                    return;
                }

                // A forced roll, or the setting to skip real dice, settles the roll at once, so
                // the card is never shown.
                if (DeveloperTools.diceRollForced > 0) {
                    callback.Invoke(DeveloperTools.diceRollForced);
                    eventCardData.isValidForQueue = false;
                    return;
                }

                if (ApplicationMaster.Instance.Settings.rollRealDice == false) {
                    callback.Invoke(utility.d20());
                    eventCardData.isValidForQueue = false;
                    return;
                }
                // With real dice the card stays valid and is shown; the ThrowDie listener gets a
                // handler that fires the callback with its value and hides the card.
                Messenger<Action<int>>.Broadcast(Events.ThrowDie, value => {
                    callback.Invoke(value);
                    HideCurrentCard();
                });
            }
        }

        protected virtual void ProcessQueue() {
            // Returning here leaves the card queued; nothing in this class advances the queue
            // after a hide, so it shows on the next QueueEventCard call.
            if (IsCardActive) { return; }
            if (isCardAnimating) { return; }

            if (queue.Count > 0) {
                currentEventCardData = queue.Dequeue();
                CreateEventCard(currentEventCardData);
                interactionBlockerImage.enabled = true;
                Player.Log("Card Popup: " + currentEventCardData.title + " - " + currentEventCardData.description);
            } else {
                interactionBlockerImage.enabled = false;
            }
        }

        protected void CreateEventCard(EventCardData evc) {

            currentEventCardData = evc;

            title.text = evc.title;
            description.text = evc.description;
            cardImage.sprite = Resources.Load<Sprite>("Textures/EventCards/" +evc.imageName) ;

            // The skill-check row toggles only when resultLeft is assigned; all seven widgets show
            // or hide together.
            if (resultLeft) {
                resultLeft.gameObject.SetActive(evc.skillCheckResult);
                resultRight.gameObject.SetActive(evc.skillCheckResult);
                totalLeft.gameObject.SetActive(evc.skillCheckResult);
                totalRight.gameObject.SetActive(evc.skillCheckResult);
                difficulty.gameObject.SetActive(evc.skillCheckResult);
                lineTop.gameObject.SetActive(evc.skillCheckResult);
                lineBottom.gameObject.SetActive(evc.skillCheckResult);
            }

            if (evc.skillCheckResult) {
                resultLeft.text = evc.resultLeft;
                resultRight.text = evc.resultRight;
                // A null totalLeft falls back to the label Result:.
                if (evc.totalLeft != null) {
                    totalLeft.text = evc.totalLeft;
                } else {
                    totalLeft.text = "Result:";
                }
                totalRight.text = evc.totalRight;
                difficulty.text = evc.difficulty;
            }

            // Button Data might be overriden, if not we use the event card buttons
            buttonData = currentEventCardData.payload as List<Tuple<string, Action<object>>>;

            //Clean up old buttons
            ClearButtons();

            // A button-list payload is rejected here, after the old buttons are cleared and before
            // the card is shown.
            if (buttonData != null) {
                throw new NotImplementedException("Not implemented for tutorials.");
            }

            ShowCurrentCard();
        }

        public virtual void ButtonClicked(string buttonValue) {
            if (IsCardActive == false) { return; }
            if (isCardAnimating) { return; }

            // A null buttonData counts as no buttons; each entry with a matching label runs with
            // the card's payload, and the card hides even when none matched.
            foreach (Tuple<string, Action<object>> button in buttonData ?? new List<Tuple<string, Action<object>>>()) {
                if (button.Item1 == buttonValue) {
                    button.Item2?.Invoke(currentEventCardData.payload);
                }
            }
            HideCurrentCard();
        }

        protected void ClearButtons() {
            //Clear the stuffs
            foreach (GameObject g in buttonList) {
                Destroy(g);
            }
            buttonList.Clear();
        }

        private void Start() {
            // Hiding at startup puts the card and focus in their hidden state, turns the blocker
            // off and clears currentEventCardData.
            animator = GetComponentInChildren<Animator>(true);
            HideCurrentCard();
        }

        protected List<GameObject> buttonList = new List<GameObject>();

        protected float delayBetweenCards = .5f;

        // ----------------------------------------------------------------------------------------
          public void OnEnable() {
            // The listener exists only while enabled; OnDisable removes the same delegate so a
            // disabled manager ignores CreateTutorialCard.
            Messenger<EventCardData, Vector3, Vector3>.AddListener(Events.CreateTutorialCard, CreateTutorialCard);
        }

        public void OnDisable() {
            Messenger<EventCardData, Vector3, Vector3>.RemoveListener(Events.CreateTutorialCard, CreateTutorialCard);
        }
        /// <summary>
        /// Creates the tutorial card
        /// </summary>
        /// <param name="textBoxPosition"> The position of the text box in the HUD</param>
        /// <param name="focusPosition"> the position of the focus using the mask in the HUD</param>
        private void CreateTutorialCard(EventCardData evc, Vector3 textBoxPosition, Vector3 focusPosition) {
            // Only title and description are written, so image and skill-check widgets keep their
            // earlier state; currentEventCardData stays null after the hide.
            HideCurrentCard();
            title.text = evc.title;
            description.text = evc.description;

            ShowCurrentCard();
            PositionTextBox(new Vector3(textBoxPosition.x, textBoxPosition.y, textBoxPosition.z));
            
            PositionFocus(new Vector3(focusPosition.x, focusPosition.y, focusPosition.z));
        }

        private void PositionFocus(Vector3 focusPosition) {
            // An x below -1000 snaps the focus at once; anything else slides over 0.5 s, so -1500
            // jumps while -1000 or 200 animates.
            if (focusPosition.x < -1000) {
                FocusGameobject.transform.localPosition = focusPosition;
            } else {
                SlideFocusIntoPosition(focusPosition);
            }
            
        }

        private void PositionTextBox(Vector3 textBoxPosition) {
            cardGameObject.transform.localPosition = textBoxPosition;
        }

        protected void ShowCurrentCard() {
            if (animator) {
                animator.SetBool("isVisible", true);
            } else {
                cardGameObject.SetActive(true);
            }
            if (FocusGameobject) {
                FocusGameobject.SetActive(true);
            }
            // Show and hide set the blocker directly, whatever the queue holds.
            interactionBlockerImage.enabled = true;
        }

        protected void HideCurrentCard() {
            if (animator) {
                animator.SetBool("isVisible", false);
            } else {
                cardGameObject.SetActive(false);
            }
            if (FocusGameobject) {
                FocusGameobject.SetActive(false);
            }
            interactionBlockerImage.enabled = false;
            currentEventCardData = null;
        }
        public void CardClicked() {
            // Marks the tutorial step done before hiding; it is the only path here that sets
            // tutorialStepComplete.
            Game.Instance.tutorialStepComplete = true;
            HideCurrentCard();
        }

        private void SlideFocusIntoPosition(Vector3 focusPosition) {
            StartCoroutine(SmoothMove(FocusGameobject.transform.localPosition, focusPosition, 0.5f));
        }

        private IEnumerator SmoothMove(Vector3 startpos, Vector3 endpos, float seconds) {
            float t = 0.0f;
            while (t <= 1.0) {
                // t grows by frame time over duration: at 60 fps and 0.5 s that is about 0.033 per
                // frame, so about 30 frames. SmoothStep clamps t to 1, so the last frame lands
                // exactly on endpos.
                t += Time.deltaTime / seconds;
                FocusGameobject.transform.localPosition = Vector3.Lerp(startpos, endpos, Mathf.SmoothStep(0f, 1f, t));
                yield return null;
            }
        }

        //------------------------------
    }
}
