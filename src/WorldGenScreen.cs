using Defiance;
using DG.Tweening;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

namespace Archmage
{
    /// <summary>
    /// Controls the world-generation overlay and its floating event text. OpenWorldGen fades in the
    /// background and then the progress panel. PopupSummaryDetails replaces the progress panel with
    /// the details panel, and CloseWorldGen fades both out, either from the continue button or at
    /// once when skipping. Update runs each frame on the main thread: it applies progress refreshes
    /// that other code requests through a flag, then takes queued simulation reports or timed event
    /// text and shows them as floating text at free spawn points. The spawn points come from the
    /// list CacheSpawnPoints last built.
    /// </summary>
    public class WorldGenScreen : MonoBehaviour
    {
        const float FADE_DURATION = 0.5f;

        [Tooltip("The prefab used when spawning in popup text during world generation."), SerializeField]
        GameObject floatingTextPrefab;
        [Header("Spawned Text Offset Boundaries")]
        [Tooltip("The minimum X and Y the floating text can be placed from the grid spawn point."), SerializeField]
        Vector2 minOffset;
        [Tooltip("The maximum X and Y the floating text can be placed from the grid spawn point."), SerializeField]
        Vector2 maxOffset;

        public WorldGenData data;
        System.Random random;
        CanvasGroup backgroundWindow;
        CanvasGroup progressPanelWindow;
        CanvasGroup detailsPanelWindow;
        WorldGenProgressPanel progressPanel;
        /// <summary>
        /// Holds the spawn points that CacheSpawnPoints last found free, and stays empty until it
        /// runs.
        /// </summary>
        List<RectTransform> floatyTextSpawnPoints = new();
        List<RectTransform> spawnPoints;

        public WorldGenerationEventText myCurrentAvailableGenerationText;
        public TMP_Text titleText;
        public bool isSkipping;

        float timeSinceLastEvent;
        /// <summary>
        /// Set by UpdateProgressPanel and cleared by Update after the panel refreshes once.
        /// </summary>
        bool doProgressBarUpdate;

        /// <summary>
        /// When true, floating text comes from simulation reports instead of the current generation
        /// event text.
        /// </summary>
        public bool useReports;

        void Awake()
        {
            Initialize(utility.NewRandom());
        }

        public void Initialize(System.Random random)
        {
            this.random = random;
            backgroundWindow = gameObject.GetChildByCustomTag<CanvasGroup>("Background");
            detailsPanelWindow = gameObject.GetChildByCustomTag<CanvasGroup>("DetailsPanel");
            progressPanelWindow = gameObject.GetChildByCustomTag<CanvasGroup>("ProgressPanel");
            progressPanel = gameObject.GetChildByCustomTags<WorldGenProgressPanel>("ProgressPanel");
            spawnPoints = gameObject.GetChildrenByCustomTag<RectTransform>("SpawnPoint");
            titleText = gameObject.GetChildByCustomTag<TMP_Text>("Title");

            backgroundWindow.gameObject.SetActive(false);
            backgroundWindow.alpha = 0;

            // In dev mode the skip flag is taken from the application settings and overrides the
            // field's value.
            if (Constants.DevMode)
            {
                isSkipping = ApplicationMaster.Instance.Settings.skipUnnecessarySlowdown;
            }
        }

        public async Task OpenWorldGen(WorldGeneratorSettings settings, World world)
        {
            titleText.text = "Generating " + settings.worldName + "...";
            // The random source is re-seeded from the settings seed through GetHashSQN5, so
            // floating text picks and offsets repeat for the same seed.
            random = utility.NewRandom(settings.Seed.GetHashSQN5());

            Messenger.Broadcast(Events.HideFXOverlay);
            // The fades are awaited one after another, so the progress panel appears only once the
            // background is fully visible.
            await FadeIn(backgroundWindow, FADE_DURATION).DLogMultithreadedExceptions();
            await FadeIn(progressPanelWindow, FADE_DURATION).DLogMultithreadedExceptions();
        }

        public async Task PopupSummaryDetails()
        {
            await FadeOut(progressPanelWindow, FADE_DURATION).DLogMultithreadedExceptions();
            await FadeIn(detailsPanelWindow, FADE_DURATION).DLogMultithreadedExceptions();

            // When skipping, the details close right away and do not wait for the continue button.
            if (isSkipping)
            {
                await CloseWorldGen().DLogMultithreadedExceptions();
            }
        }

        public async Task CloseWorldGen()
        {
            await FadeOut(detailsPanelWindow, FADE_DURATION).DLogMultithreadedExceptions();
            await FadeOut(backgroundWindow, FADE_DURATION).DLogMultithreadedExceptions();

            Messenger.Broadcast(Events.ShowFxOverlay);
        }

        public void OnDetailsContinue()
        {
            // The button listener cannot await, so the close task starts and is not awaited.
            CloseWorldGen().DLogMultithreadedExceptions();
        }

        public void SpawnFloatyText(string message)
        {
            // Skipping shows no floating text at all.
            if (isSkipping) return;
            var targetPoint = GetAvailableSlots().ChooseOne(random);
            if (targetPoint == null) { DLogger.Error($"Couldn't find an open tile to spawn the world gen message.", ErrorSeverity.wronginator, ProcessTag.level); return; }

            var instance = Instantiate(floatingTextPrefab, targetPoint);
            instance.GetComponent<TextMeshProUGUI>().text = message;

            // The text is placed at a random local offset inside the box set by minOffset and
            // maxOffset around the chosen spawn point.
            instance.transform.localPosition = new Vector3(utility.RandomRange(random, minOffset.x, maxOffset.x), utility.RandomRange(random, minOffset.y, maxOffset.y), 0);
        }

        public List<RectTransform> GetAvailableSlots()
        {
            return floatyTextSpawnPoints;
        }

        public void CacheSpawnPoints()
        {
            // A spawn point counts as free if it has no child, or if it has one text blurb that
            // reports it can be replaced.
            var emptySpawnPoints = spawnPoints.Where(x => x.childCount == 0);
            var replaceableSpawnPoints = spawnPoints.Where(x => x.childCount == 1 && x.GetComponentInChildren<TextBlurbFadeOut>().CanBeReplaced());
            floatyTextSpawnPoints = utility.Union(emptySpawnPoints, replaceableSpawnPoints);
        }

        public void InitializeProgressPanel()
        {
            progressPanel.Initialize();
        }

        public void UpdateProgressPanel()
        {
            // Only a flag is set here, and Update applies the refresh on the next frame, so
            // callers never change the UI themselves.
            doProgressBarUpdate = true;
        }

        public void SetProgressBar(string textToDisplay, float percentageComplete)
        {
            progressPanel.SetUI(textToDisplay, percentageComplete);
        }

        async Task FadeIn(CanvasGroup canvasGroup, float duration) 
        {
            // The object is activated and told about the fade before the alpha rises, so its
            // content is ready as it becomes visible.
            canvasGroup.gameObject.SetActive(true);
            var fadeable = canvasGroup.GetComponent<IFadeable>();
            if (fadeable != null) fadeable.OnFadeIn();
            await canvasGroup.DOFade(1, duration).AsyncWaitForCompletion().DLogMultithreadedExceptions();
        }

        async Task FadeOut(CanvasGroup canvasGroup, float duration) 
        {
            // The fade-out finishes before the panel is told and deactivated, so it clears only
            // once it is hidden.
            await canvasGroup.DOFade(0, FADE_DURATION).AsyncWaitForCompletion().DLogMultithreadedExceptions();
            var fadeable = canvasGroup.GetComponent<IFadeable>();
            if (fadeable != null) fadeable.OnFadeOut();
            canvasGroup.gameObject.SetActive(false);
        }

        void Update()
        {
            if (doProgressBarUpdate)
            {
                progressPanel.UpdateUI();
                doProgressBarUpdate = false;
            }

            timeSinceLastEvent += Time.deltaTime;
            if (useReports)
            {
                // At most one report is shown every 0.2 seconds, and only when reports are queued.
                if(timeSinceLastEvent >= 0.2f && Simulation.Instance.queuedReports.Count > 0)
                {
                    SimReport report;
                    // The history thread adds reports while this takes one: the list is locked between.
                    lock (Simulation.Instance.queuedReports)
                    {
                        report = Simulation.Instance.queuedReports.ChooseOne(random);
                        Simulation.Instance.queuedReports.Remove(report);
                    }

                    // Returning here skips the timer reset, so the next frame tries again at once.
                    if (report == null) { DLogger.Error($"SimReport was null.", ProcessTag.level); return; }

                    SpawnFloatyText(report.text);
                    timeSinceLastEvent = 0f;
                }

                // In report mode the event-text path below never runs.
                return;
            }

            if (myCurrentAvailableGenerationText == null) return;

            // Without reports, the current event text sets the pace, and nothing is shown while no
            // event text is assigned.
            if (timeSinceLastEvent >= myCurrentAvailableGenerationText.timeBetweenEvents) 
            {
                SpawnFloatyText(myCurrentAvailableGenerationText.GetRandomEvent(random));
                timeSinceLastEvent = 0f;
            }
        }
    }
}
