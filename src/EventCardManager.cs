/*
 * Shows queued event cards one at a time through a single scene instance, which Awake stores in
 * the static Instance that every static method and IsCardActive read. A card enters through
 * QueueEventCard, where PreProcessCard may settle a dice card at once and keep it out of the
 * queue. Otherwise ProcessQueue dequeues it only while no card is current, and CreateEventCard
 * fills in its text, image, buttons and sound. The card leaves through CardClicked, ButtonClicked
 * or a die callback, and each of these reaches HideCurrentCard, which runs onClose, clears the
 * current card and calls ProcessQueue for the next one. isCardAnimating blocks clicks during each
 * show and hide delay.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System;
using System.Threading.Tasks;
using Defiance;
using static Defiance.ExtensionMethodList;
namespace Archmage
{
    /// <summary>
    /// Container for display of Event Cards.
    /// Receives requests for event cards, and displays them in the order they were queued.
    /// Player is required to dismiss the card before the next card can be shown.
    /// Display the current model of cards, and button options for the player to choose from.
    /// </summary>
    public class EventCardManager : MonoBehaviour
    {
        public static EventCardManager Instance;
        /// <summary>
        /// Set from the moment ProcessQueue dequeues a card until HideCurrentCard clears it, so
        /// IsCardActive and ProcessQueue allow only one card on screen.
        /// </summary>
        private EventCardData currentEventCardData;
        /// <summary>
        /// Cards waiting behind the current one, taken out in the order QueueEventCard added them.
        /// </summary>
        private ConcurrentQueue<EventCardData> queue = new ConcurrentQueue<EventCardData>();

        // properties for event card data
        public TextMeshProUGUI title;
        public TextMeshProUGUI description;
        public TextMeshProUGUI resultLeft;
        public TextMeshProUGUI resultRight;
        public TextMeshProUGUI totalLeft;
        public TextMeshProUGUI totalRight;
        public TextMeshProUGUI difficulty;

        // image touches
        public Image cardImage;
        public Image lineTop;
        public Image lineBottom;

        // animation logic
        protected List<GameObject> buttonList = new List<GameObject>();
        /// <summary>
        /// Captions paired with their actions, taken from the current card's payload when it is
        /// such a list and null otherwise; ButtonClicked matches clicks against it.
        /// </summary>
        protected List<Tuple<string, System.Action<object>>> buttonData;
        /// <summary>
        /// Milliseconds awaited after showing and after hiding a card, the window in which
        /// isCardAnimating makes clicks do nothing.
        /// </summary>
        protected int delayBetweenCards = 500;
        private bool isCardAnimating;

        public GameObject cardGameObject;

        public Transform buttonParentTransform;
        public Image interactionBlockerImage;

        /// <summary>
        /// Card is active if there is current card data.
        /// </summary>
        public static bool IsCardActive { get { return Instance.currentEventCardData != null; } }
        // animation
        protected Animator animator;

        private void Awake()
        {
            Instance = this;
            animator = GetComponentInChildren<Animator>(true);
            // The blocker stays off until ProcessQueue shows a card, and is turned off again when
            // ProcessQueue finds the queue empty.
            interactionBlockerImage.enabled = false;
        }

        public static async Task QueueEventCard(EventCardData evc)
        {
            // PreProcessCard can clear isValidForQueue when a dice roll has already been passed to
            // the callback, so such a card is never shown.
            Instance.PreProcessCard(evc);
            if (evc.isValidForQueue)
            {
                Instance.queue.Enqueue(evc);
                // When a card is already active this returns at once and the new card waits, so
                // the await ends when a card has been shown, not when the player dismisses it.
                await Instance.ProcessQueue();
            }
        }

        protected void PreProcessCard(EventCardData eventCardData)
        {
            // Only dice cards are checked; other cards pass with isValidForQueue as the caller set
            // it.
            if (eventCardData.eventCardAction == EventCardAction.RollDice)
            {
                Action<int> callback = eventCardData.onRollDice;
                if (callback == null)
                {
                    DLogger.Error("No callback for rolling dice. Ignoring this card.", ProcessTag.Queue);
                    eventCardData.isValidForQueue = false;
                    return;
                }
                // A forced developer roll above zero takes precedence over the settings and goes
                // straight to the callback.
                if (DeveloperTools.diceRollForced > 0)
                {
                    callback(DeveloperTools.diceRollForced);
                    eventCardData.isValidForQueue = false;
                    return;
                }
                // With real dice turned off the value from utility.d20() is used here, so only
                // dice cards with real dice enabled reach the queue and the on-screen die.
                if (!ApplicationMaster.Instance.Settings.rollRealDice)
                {
                    callback(utility.d20());
                    eventCardData.isValidForQueue = false;
                    return;
                }
            }
        }

        protected async Task ProcessQueue()
        {
            // A card still on screen leaves the queue untouched; HideCurrentCard calls this again
            // when that card closes.
            if (IsCardActive) return;
            if (queue.Count > 0)
            {
                // Dequeuing assigns currentEventCardData before any await, so IsCardActive is
                // already true and another QueueEventCard during the show delay only enqueues.
                queue.TryDequeue(out currentEventCardData);
                Player.Log("Card Popup: " + currentEventCardData.title + " - " + currentEventCardData.description);
                interactionBlockerImage.enabled = true;
                await CreateEventCard(currentEventCardData);
            }
            else interactionBlockerImage.enabled = false;
        }

        protected async Task CreateEventCard(EventCardData evc)
        {
            currentEventCardData = evc;
            // basics
            title.text = evc.title;
            description.text = evc.description;
            // image touching
            cardImage.sprite = Resources.Load<Sprite>("Textures/EventCards/" + evc.imageName);
            
            // bonus information
            if (resultLeft)
            {
                // The skill-check widgets are shown only on result cards and hidden on all others;
                // the whole group is skipped when resultLeft is not assigned.
                resultLeft.gameObject.SetActive(evc.skillCheckResult);
                resultRight.gameObject.SetActive(evc.skillCheckResult);
                totalLeft.gameObject.SetActive(evc.skillCheckResult);
                totalRight.gameObject.SetActive(evc.skillCheckResult);
                difficulty.gameObject.SetActive(evc.skillCheckResult);
                lineTop.gameObject.SetActive(evc.skillCheckResult);
                lineBottom.gameObject.SetActive(evc.skillCheckResult);
            }
            if (evc.skillCheckResult)
            {
                resultLeft.text = evc.resultLeft;
                resultRight.text = evc.resultRight;
                // CardResult passes the skill test's labels here, and a null value falls back to a
                // fixed caption.
                if (evc.totalLeft != null)
                {
                    totalLeft.text = evc.totalLeft;
                } else
                {
                    totalLeft.text = "Result:";
                }
                totalRight.text = evc.totalRight;
                difficulty.text = evc.difficulty;
            }

            // button logic
            buttonData = currentEventCardData.payload as List<Tuple<string, System.Action<object>>>;
            // The previous card's buttons are destroyed first. A payload that is not a button list
            // gives no buttons, which is what lets CardClicked close the card.
            ClearButtons();
            if (buttonData != null)
            {
                foreach (var b in buttonData)
                {
                    // The caption doubles as the button value, so ButtonClicked finds the action
                    // by caption, and two buttons with the same caption both run.
                    AddButton(b.Item1, b.Item1);
                }
            }

            // show card and animate it
            cardGameObject.SetActive(true);
            // The flag stays set for delayBetweenCards milliseconds so that CardClicked and
            // ButtonClicked ignore input while the card animates in.
            animator.SetBool("isVisible", true);
            isCardAnimating = true;
            await Task.Delay(delayBetweenCards);
            isCardAnimating = false;

            // play sound
            if (!currentEventCardData.soundEffect.IsEmpty())
            {
                MasterAudioObjectController.PlaySound(currentEventCardData.soundEffect);
            }
            // A dice card throws its die once it is shown: the thrown value goes to the callback,
            // then the card closes itself, since CardClicked ignores dice cards.
            if (evc.eventCardAction == EventCardAction.RollDice)
            {
                Messenger<Action<int>>.Broadcast(Events.ThrowDie, (value) => { evc.onRollDice(value); HideCurrentCard(); });
            }
        }

        /// <summary>
        /// Hides the current card, runs its close callback and then shows the next queued card.
        /// </summary>
        protected async Task HideCurrentCard()
        {
            animator.SetBool("isVisible", false);
            ClearButtons();
            if (currentEventCardData.onClose != null)
            {
                currentEventCardData.onClose(currentEventCardData.payload);
            }
            // onClose has already received the payload. From here IsCardActive is false, so clicks
            // are ignored, and a card queued during the hide delay can be shown by that
            // QueueEventCard's own ProcessQueue.
            currentEventCardData = null;
            isCardAnimating = true;
            await Task.Delay(delayBetweenCards);
            isCardAnimating = false;
            // Shows the next queued card, or disables the interaction blocker when none is left.
            await ProcessQueue();
        }

        /// <summary>
        /// Handles clicking the card, when there is no action attached to the card data.
        /// </summary>
        public virtual void CardClicked()
        {
            if (!IsCardActive) return;
            if (isCardAnimating) return;
            if (currentEventCardData.eventCardAction == EventCardAction.RollDice) return;
            // A card that forces a choice or shows any button must be closed through ButtonClicked
            // instead.
            if (currentEventCardData.eventCardAction == EventCardAction.PlayerActionForceChoice || buttonList.Count > 0)
            {
                Game.Instance.Notice("You must choose an option.", true);
                return;
            }
            if (currentEventCardData.eventCardAction == EventCardAction.StartBattleFromPatrol)
            {
                // The payload is cast to BattlePlan, so a card with this action must carry one;
                // the battle task is not awaited before the card hides.
                Game.Instance.SpawnBattle((BattlePlan)currentEventCardData.payload).DLogMultithreadedExceptions();
            }
            if (currentEventCardData.eventCardAction == EventCardAction.CallPlayerAction)
            {
                // The payload is cast to string and broadcast as the action name.
                Messenger<string>.Broadcast(Events.Action, (string)currentEventCardData.payload);
            }
            HideCurrentCard();
        }

        /// <summary>
        /// Handles clicking the buttons that might be displayed on the card.
        /// </summary>
        /// <param name="buttonValue">Result index.</param>
        public async Task ButtonClicked(string buttonValue)
        {
            if (!IsCardActive) return;
            if (isCardAnimating) return;
            // Every entry whose caption equals the clicked value has its action run with the
            // card's payload, and the card then hides even if no entry matched.
            foreach (var button in buttonData)
            {
                if (button.Item1 == buttonValue)
                {
                    button.Item2?.Invoke(currentEventCardData.payload);
                }
            }
            await HideCurrentCard();
        }

        protected void AddButton(string text, string buttonValue)
        {
            // Each button is a new instance of a prefab loaded from Resources, parented under
            // buttonParentTransform with its scale reset to one and wired back to this manager.
            GameObject btn = Instantiate(Resources.Load("UI/EventCardButton")) as GameObject;
            btn.transform.SetParent(buttonParentTransform);
            btn.transform.localScale = Vector3.one;
            btn.GetComponent<EventCardButton>().SetUpButton(this, text, buttonValue);
            buttonList.Add(btn);
        }

        protected void ClearButtons()
        {
            for(int n=0; n<buttonList.Count; ++n)
            {
                // Destroy removes the objects at the end of the frame, while the list is emptied
                // at once so the next card's buttons start from zero.
                Destroy(buttonList[n]);
            }
            buttonList.Clear();
        }

        /// <summary>
        /// Returns the skill image name for this <paramref name="skill"/>.
        /// </summary>
        public static string SkillImage(Stat skill)
        {
            // Related stats share one image name. Craft, CraftAlcohol, CraftArmor, CraftJewelry,
            // CraftTailoring and Cooking all use "craft", and any stat not listed falls back to
            // its enum name in lower case.
            return skill switch
            {
                Stat.Fishing => "survival",
                Stat.Survival => "survival",
                Stat.Craft => "craft",
                Stat.CraftAlcohol => "craft",
                Stat.CraftArmor => "craft",
                Stat.CraftJewelry => "craft",
                Stat.CraftTailoring => "craft",
                Stat.Cooking => "craft",
                Stat.CraftPotion => "craftpotion",
                Stat.Stealth => "stealth",
                Stat.Hunting => "stealth",
                Stat.Weapons => "strength",
                Stat.BladedWeapon => "strength",
                Stat.BluntWeapon => "strength",
                Stat.RangedWeapon => "strength",
                Stat.Perception => "perception",
                Stat.Scholarship => "scholarship",
                Stat.Creativity => "scholarship",
                Stat.Athletics => "athletics",
                Stat.Run => "athletics",
                Stat.Jump => "athletics",
                Stat.Strength => "strength",
                Stat.Climb => "strength",
                Stat.Perform => "perform",
                Stat.Persuasion => "persuasion",
                Stat.HandleAnimal => "handleanimal",
                _ => skill.ToString().ToLower(),
            };
        }

        /// <summary>
        /// Builds a dice card from the stat. For Stat.Climb with difficulty 12 the title is "Climb
        /// Check", the image is "strength" and the description is "Difficulty:12". The roll reaches
        /// callback either in PreProcessCard or from the thrown die, and onCompletion becomes the
        /// card's onClose.
        /// </summary>
        public static void CardSkillCheck(Stat skill, int difficulty, Action<int> callback, Action<object> onCompletion = null)
        {
            QueueEventCard(new EventCardData(
                string.Format("{0} Check", skill),
                SkillImage(skill),
                "Difficulty:" + difficulty.ToString(),
                EventCardAction.RollDice)
                {
                    onRollDice = callback,
                    onClose = onCompletion
                });
        }
        /// <summary>
        /// Convenience method for: <see cref="EventCardUtility.ResultCard(string, string, string, SkillTestResult)"/>
        /// </summary>
        public static void CardResult(string title, string image, string result, SkillTestResult st)
        {
            // The card has no action, so a click closes it. The test's total fills the right
            // total, and its labels fill the left one.
            QueueEventCard(new EventCardData
                (
                    title,
                    image,
                    result,
                    EventCardAction.None,
                    skillCheckResult: true,
                    resultLeft: st.resultString,
                    totalRight: st.total.ToString(),
                    totalLeft: st.resultLabels,
                    difficulty: st.DisplayDifficulty
                ));
        }

        /// <summary>
        /// Sends all the event cards at once instead of waiting for an answer for each one.
        /// </summary>
        public static async Task DisplayMultipleCards(List<EventCardData> cards)
        {
            // Each await ends once its card is shown or queued, so all cards are queued without
            // waiting for the player and then appear one after another as each is dismissed.
            foreach (EventCardData card in cards)
            {
                await QueueEventCard(card);
            }
        }
    }
}
