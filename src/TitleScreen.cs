/*
 * Runs the title screen: Awake wires five menu buttons and picks a background. Start checks that
 * the game is legally owned, then shows the version, sets the Continue button and starts the title
 * music. While enabled, it listens on the Messenger for requests to open the world generation
 * window and to refresh the Continue button. The background rotates through backgroundImageOptions
 * by storing the shown index in the shared settings and saving them. Other public methods continue
 * the last game, open windows or web pages, or quit.
 */
using Defiance;
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Task = System.Threading.Tasks.Task;

namespace Archmage
{
    public class TitleScreen : MonoBehaviour
    {
        [Tooltip("The background image that will always display on a player's first visit to the Title Screen, on their first time playing the game.")]
        public Sprite firstVisitBackgroundImage;
        [Tooltip("The available background images for this screen.")]
        public Sprite[] backgroundImageOptions;
        private Image backgroundImage;

        private bool isLoadFileAvailable;

        [GetByTag("ButtonContinue")]
        [SerializeField] private Button buttonContinue;
        [GetByTag("ButtonNewGame")]
        [SerializeField] private Button buttonNewGame;
        [GetByTag("ButtonLoadGame")]
        [SerializeField] private Button buttonLoadGame;
        [GetByTag("ButtonSettings")]
        [SerializeField] private Button buttonSettings;
        [GetByTag("ButtonReport")]
        [SerializeField] private Button buttonReport;
        [GetByTag("ButtonQuit")]
        [SerializeField] private Button buttonQuit;
        [GetByTag("VersionNumber")]
        [SerializeField] private TextMeshProUGUI txtVersion;

        private WindowWorldGeneration windowWorldGeneration;

        /// <summary>
        /// Link targets used by the open methods below; they are public and static, so every
        /// instance shares them and they can be changed at run time.
        /// </summary>
        public static string urlSteam = "https://store.example/app/100000/Game/";
        public static string urlYoutube = "https://video.example/gamechannel";
        public static string urlForum = "https://community.example/app/100000/discussions/";
        public static string urlWishlist = "https://store.example/app/100000/Game/#game_area_purchase";
        public static string urlFacebook = "https://social.example/gamepage";
        public static string urlWebsite = "http://www.game.example";
        public static string urlMail = "https://links.example/l/newsletter";
        public static string urlDiscordServer = "https://chat.example/invite";
        public static string urlWiki = "https://wiki.game.example/index.php/Main_Page";

        private void Awake()
        {
            buttonContinue.onClick.AddListener(ContinueGame);
            buttonNewGame.onClick.AddListener(OnClickNewGame);
            buttonSettings.onClick.AddListener(OpenSettingsWindow);
            buttonReport.onClick.AddListener(OpenBugReportWindow);
            buttonQuit.onClick.AddListener(QuitGame);

            // Passing true also finds the window when its object is inactive.
            windowWorldGeneration = FindObjectOfType<WindowWorldGeneration>(true);

            backgroundImage = gameObject.GetChildByCustomTag<Image>("Background");
            // Runs once per Awake, so each load of the title screen advances the stored background
            // index and saves the settings file.
            UpdateBackgroundImage();
        }
        private void OnClickNewGame() => WindowChooseWorld.Create(transform);

        private IEnumerator Start()
        {
            // If the ownership check fails, yield break ends the coroutine, so the version text,
            // Continue button, loaded broadcast and music are all skipped.
            if (!SteamManager.IsGameLegallyOwned)
            {
                ApplicationMaster.Instance.OnDetectingPiratedCopy();
                yield break;
            }

            txtVersion.text = "Version " + Constants.Version + " (" + RegionalInfo.CurrentInfo.name + ")";


            EnableContinueButton();
            Messenger.Broadcast(Events.OnTitleScreenLoaded);
            MasterAudioObjectController.PlayMusic("Title Track");
        }

        private void OnDestroy()
        {
            // Sent even when Start stopped at the ownership check, since OnDestroy runs regardless
            // of that check.
            Messenger.Broadcast(Events.OnTitleScreenUnloaded);
        }

        private void OnEnable()
        {
            // Registered here and removed in OnDisable in matching pairs, so a disabled or
            // destroyed title screen no longer receives these events.
            Messenger.AddListener(Events.RequestWorldGenerationWindow, OpenWorldGenerationWindow);
            Messenger.AddListener(Events.UpdateContinueButton, EnableContinueButton);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener(Events.RequestWorldGenerationWindow, OpenWorldGenerationWindow);
            Messenger.RemoveListener(Events.UpdateContinueButton, EnableContinueButton);
        }

        private void UpdateBackgroundImage()
        {
            var currentImageIndex = ApplicationMaster.Instance.Settings.titleScreenImageIndex;

            Sprite newBackgroundImage;
            // An index of -1 or lower marks the first visit, which always shows
            // firstVisitBackgroundImage.
            if(currentImageIndex <= -1)
            {
                newBackgroundImage = firstVisitBackgroundImage;
            }
            else
            {
                // An index past the end of the array is treated as 0.
                if (currentImageIndex >= backgroundImageOptions.Length)
                {
                    currentImageIndex = 0;
                }

                var currentBackgroundImage = backgroundImageOptions[currentImageIndex];
                var imagesWithoutCurrent = backgroundImageOptions.ToList();
                // Removing the current image makes the next pick differ from the last one shown;
                // with options A, B and C and a stored index of 1, the pick comes from A and C.
                imagesWithoutCurrent.Remove(currentBackgroundImage);

                newBackgroundImage = imagesWithoutCurrent.ChooseOne();
            }

            backgroundImage.sprite = newBackgroundImage;
            var newIndex = backgroundImageOptions.IndexOf(newBackgroundImage);

            // If the shown image is not in backgroundImageOptions, as with a first-visit image
            // kept outside it, 0 is stored, and the next visit picks from every option except
            // options[0].
            if (newIndex == -1) newIndex = 0;
            ApplicationMaster.Instance.Settings.titleScreenImageIndex = newIndex;

            // Written straight to disk so the rotation survives a restart.
            ApplicationMaster.Instance.Settings.Save();
        }

        public void EnableContinueButton()
        {
            // Called from Start and again whenever UpdateContinueButton is broadcast, so the
            // button is shown only while a previous save exists.
            isLoadFileAvailable = GameSaveSystem.DoesPreviousGameExist;
            buttonContinue.gameObject.SetActive(isLoadFileAvailable);
        }

        public async Task ContinueAsync()
        {
            await ApplicationMaster.Instance.LoadMostRecentGameFile();
        }

        public void OpenBugReportWindow()
        {
            WindowBugReport.Create();
        }
        public void OpenSettingsWindow()
        {
            // Acts as a toggle: it opens the window when none exists and otherwise cancels the
            // open one through CancelSettings.
            if (WindowSettings.instance == null)
            {
                WindowSettings.Create();
                return;
            }

            WindowSettings.instance.CancelSettings();
        }

        /// <summary>
        /// Button listeners cannot await, so the task is started and passed to
        /// DLogMultithreadedExceptions instead of being awaited.
        /// </summary>
        public void ContinueGame() => ContinueAsync().DLogMultithreadedExceptions();

        private void OpenWorldGenerationWindow()
        {
            WindowWorldGeneration.Create(transform);
        }

        public void Steam()
        {
            Application.OpenURL(urlSteam);
        }

        public void Facebook()
        {
            Application.OpenURL(urlFacebook);
        }

        public void Wishlist()
        {
            Application.OpenURL(urlWishlist);
        }

        public void Forum()
        {
            Application.OpenURL(urlForum);
        }

        public void Youtube()
        {
            Application.OpenURL(urlYoutube);
        }

        public void Website()
        {
            Application.OpenURL(urlWebsite);
        }

        public void Mail()
        {
            // Any + in the address is sent as %20, the percent-encoding of a space.
            Application.OpenURL(urlMail.Replace("+", "%20"));
        }

        public void OpenDiscordServer()
        {
            Application.OpenURL(urlDiscordServer);
        }

        public void OpenWiki()
        {
            Application.OpenURL(urlWiki);
        }

        /// <summary>
        /// Opens any given address, unlike the methods above, which each use a fixed field.
        /// </summary>
        public void OpenURL(string url) => Application.OpenURL(url);

        public void QuitGame()
        {
            Application.Quit();
        }
    }
}
