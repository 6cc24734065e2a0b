using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;
using Defiance;
using System.Threading.Tasks;

namespace Archmage
{
    public class LoadingScreenSettings
    {
        public LoadingType type;
        public string title = "";
    }

    public class LoadingScreenManager : MonoBehaviour
    {
        const float FADE_DURATION = 0.5f;

        [Serializable]
        public class CollectionOfBackgrounds
        {
            [Tooltip("These backgrounds will be randomly selected from as loading screens. Don't leave any null.")]
            public Sprite[] backgrounds;
            [Tooltip("The following backgrounds will be used for this loading type enum. Unspecified enums will default to Black. Duplicate enum references will be ignored.")]
            public LoadingType loadingType;
            [Tooltip("The description is only used by the inspector. Doesn't impact gameplay.")]
            public string description = "Group";
        }

        [Header("Loading BG Images")]
        public CollectionOfBackgrounds[] backgroundCollections;

        public static LoadingScreenManager Instance { get; private set; } = null;

        private CanvasGroup loadingBlackCover;
        private CanvasGroup fullLoadingScreen;
        private TMP_Text loadingText;
        private Image progressBar;
        private Image loadingBackgroundImage;

        private Dictionary<LoadingType, List<Sprite>> backgroundImages = null;

        /// <summary>
        /// Returns some number 0 to 1 depending on its progress on the current queue. Returns 1 if there is no current queue.
        /// </summary>
        public float LoadingProgress
        {
            get
            {
                return currentQueue?.Progress ?? 1;
            }
        }

        LoadActionQueue currentQueue;

        private void Awake()
        {
            Instance = this;
            loadingBlackCover = gameObject.GetChildByCustomTag<CanvasGroup>("LoadingBlackCover");
            fullLoadingScreen = gameObject.GetChildByCustomTag<CanvasGroup>("FullLoadingScreen");
            loadingBackgroundImage = gameObject.GetChildByCustomTag<Image>("LoadingBackgroundImage");
            loadingText = gameObject.GetChildByCustomTag<TMP_Text>("LoadingText");
            progressBar = gameObject.GetChildByCustomTag<Image>("LoadingBar");

            //Init background lists
            backgroundImages = new Dictionary<LoadingType, List<Sprite>>();
            foreach (CollectionOfBackgrounds collection in backgroundCollections)
            {
                backgroundImages[collection.loadingType] = collection.backgrounds.ToList();
            }

            //Start off with black cover.
            loadingBlackCover.gameObject.SetActive(false);
            loadingBlackCover.alpha = 0;
            fullLoadingScreen.gameObject.SetActive(false);
            fullLoadingScreen.alpha = 0;
        }

        private void Start()
        {
            //Start running the first load queue here after the Awake so we can start fresh yet use load queues without a LoadingScreen.
            if (startingQueue != null)
                StartLoadingScreen(startingQueue, LoadingType.RandomImages).DLogMultithreadedExceptions();
            startingQueue = null; //Shouldn't be necessary, but might.
        }

        /// <summary>
        /// Starts the loading screen if one isn't already occurring.
        /// Assigns the loading queue to a queue and writes additional incoming queues into this one
        /// </summary>
        /// <param name="loadingScreenActions"></param>
        /// <returns></returns>
        public async Task<bool> StartLoadingScreen(LoadActionQueue loadingScreenActions, LoadingType loadingType = LoadingType.RandomImages)
        {
            //Hide tooltips at all time.
            Messenger.Broadcast(Events.HideTooltip);

            if (loadingScreenActions == null)
            {
                DLogger.Error(475, "Tried to pass a null set of loadingScreenActions into StartLoadingScreen.", ProcessTag.General);
                return true;
            }

            if (currentQueue != null)
            {
                //There's already a queue occurring. We'll just pile all these new actions onto the queue.
                //The old queue will clear itself.
                loadingScreenActions.AddIntoOtherQueue(currentQueue);
                return true;
            }

            //No queue. Record a new one and get started.
            currentQueue = loadingScreenActions;

            Messenger.Broadcast(Events.HideFXOverlay);

            await FadeIn(loadingBlackCover, FADE_DURATION).DLogMultithreadedExceptions();

            //Set everything up here.
            if (backgroundImages.TryGetValue(loadingType, out List<Sprite> typeBackgrounds))
                loadingBackgroundImage.sprite = typeBackgrounds.ChooseOne();       //Image to randomly show
            UpdateLoadingText("Loading");
            UpdateProgressBar(0f);   //Location of progress bar

            if (loadingType != LoadingType.Black)
                await FadeIn(fullLoadingScreen, FADE_DURATION).DLogMultithreadedExceptions();      //Reveal text and images.

#if !UNITY_EDITOR //Doesn't matter where we catch exceptions, we need this true to catch it.
#pragma warning disable
#endif
            DLogger.Tracker errorTracker;

            using (errorTracker = DLogger.TrackErrors("Loading screen.", true))
            {
                try
                {
                    await currentQueue.TryRunLoadActions().DLogMultithreadedExceptions().DLogMultithreadedExceptions();                //Run all of the load queue actions.                
                }
                catch (Exception e)
                {
                    DLogger.Error(476, $"Failed to complete loading screen. {e}", ProcessTag.General);
                }
            }

            if (errorTracker.Errors > 0)
            {
                currentQueue = null;
                //We failed to load the start menu somehow. Exit and tell the player to bother someone about this. Hopefully this never happens.
                await ApplicationMaster.Instance.ReturnToTitleScreen();
                WindowConfirmDialog.Create(new WindowConfirmDialogData { title = "Failed to load. Sorry!", description = "Would you file a bug report to help us fix this?" }).OnConfirm += WindowBugReport.Create;
                return false;
            }
#if !UNITY_EDITOR
#pragma warning restore
#endif

            UpdateLoadingText("Completed");
            UpdateProgressBar(1);

            await EndLoadingScreen().DLogMultithreadedExceptions();

            currentQueue = null;
            Messenger.Broadcast(Events.HideTooltip);

            //Ah, back we go...!
            return true;
        }

        public async Task EndLoadingScreen()
        {
            if (fullLoadingScreen.alpha > 0)
                await FadeOut(fullLoadingScreen, FADE_DURATION).DLogMultithreadedExceptions();      //Hide everything.

            await FadeOut(loadingBlackCover, FADE_DURATION).DLogMultithreadedExceptions();

            Messenger.Broadcast(Events.ShowFxOverlay);
        }

        public void UpdateProgressBar(float progress)
        {
            progressBar.fillAmount = progress;
        }

        public void UpdateLoadingText(string message)
        {
            loadingText.text = message;
        }

        #region FADE
        private async Task FadeIn(CanvasGroup canvasGroup, float duration)
        {
            canvasGroup.gameObject.SetActive(true);
            await canvasGroup.DOFade(1.0f, duration).AsyncWaitForCompletion().DLogMultithreadedExceptions();
        }


        private async Task FadeOut(CanvasGroup canvasGroup, float duration)
        {
            await canvasGroup.DOFade(0.0f, FADE_DURATION).AsyncWaitForCompletion().DLogMultithreadedExceptions();
            canvasGroup.gameObject.SetActive(false);
        }

        static LoadActionQueue startingQueue;

        public static void SetInitialLoadingQueue(LoadActionQueue queue)
        {
            if (Instance != null)
            {
                Instance.StartLoadingScreen(queue, LoadingType.RandomImages).DLogMultithreadedExceptions();
            }
            else
            {
                startingQueue = queue;
            }
        }
        #endregion
    }
}
