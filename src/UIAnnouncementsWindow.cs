/*
 * Shows a rotating set of announcements. The text file and its images are downloaded into a cache
 * folder under persistent data. The file is parsed into records, and only those inside their date
 * window are kept. OnEnable starts Init, which awaits PrepareAnnouncementData, then runs
 * SetUpDisplay and DisplayAnnouncementData(0). Update then advances one announcement every
 * delayBetweenAutoSwitch seconds, but only while the pointer is outside the window.
 * announcementDataSet, uiTabs, uiHeaders and currentAnnouncementId are read at the same indices,
 * because SetUpDisplay builds the three lists in step.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using DG.Tweening;
using Defiance;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Archmage
{
    public class UIAnnouncementsWindow : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Time of the last display change, measured on the unscaled realtimeSinceStartup clock.
        /// Update counts the auto-switch delay from here.
        /// </summary>
        [ReadOnly] public float lastSwitchTime;
        [ReadOnly] public bool isMouseHovering;
        
        private TMP_Text _description;
        private RectTransform _headerItems;
        private Transform _tabItems;
        private RectTransform _tabScrollingArea;
        private Vector3 _tabScrollingAreaInitialOffset;
        [Tooltip("The ease used for animating the header image in and out.")]
        public Ease headerImageEase = Ease.InOutBack;
        [Tooltip("The duration of the animation used for animating the header image in and out.")]
        public float animationDuration = 0.25f;
        [Tooltip("The duration of time before switching to the next announcement automatically.")] 
        public float delayBetweenAutoSwitch = 20f;
        
        public const string fileNameAnnouncement = "announcements.txt";
        public List<AnnouncementData> announcementDataSet;

        public GameObject prefabTabButton;
        public GameObject prefabHeaderSection;
        
        /// <summary>
        /// uiTabs and uiHeaders are rebuilt together by SetUpDisplay, one entry per announcement,
        /// so index i in each refers to announcementDataSet[i].
        /// </summary>
        private List<UIAnnouncementTab> uiTabs;
        private List<UIAnnouncementHeader> uiHeaders;
        /// <summary>
        /// Index of the highlighted announcement. DisplayAnnouncementData uses it to unhighlight
        /// the previous tab and header.
        /// </summary>
        private int currentAnnouncementId;
        /// <summary>
        /// True while Init awaits the downloads, so Update does not index into lists that are still
        /// being replaced.
        /// </summary>
        private bool isLoading;

        // The environment's ARCHMAGE_ANNOUNCEMENTS_URL, when set, points the window at another server.
        public string RemoteFilePath => System.Environment.GetEnvironmentVariable("ARCHMAGE_ANNOUNCEMENTS_URL") ?? "https://news-host.example/announcements";
        public string DevTestFilePath => Application.persistentDataPath + "/DevTestAnnouncements";
        public string CachePath => Application.persistentDataPath + "/CacheAnnouncements"; 
        public string CachePathAnnouncementData => CachePath + "/" + fileNameAnnouncement; 

        [Serializable]
        public class AnnouncementData
        {
            public string title;
            public string description;
            public string imageRef;
            public string url;
            public DateTime? startDate;
            public DateTime? endDate;
        }

        #region Lifecycle
        
        private void Awake()
        {
            _description = gameObject.GetChildByCustomTag<TMP_Text>("TextBlock");
            _headerItems = gameObject.GetChildByCustomTag<RectTransform>("ButtonLayout");
            _tabItems = gameObject.GetChildByCustomTag<Transform>("TabLayout");
        }

        private void OnEnable()
        {
            InitWithLiveFiles();
        }

        private void Update()
        {
            // Nothing switches while the announcements are still downloading.
            if (isLoading)
            {
                return;
            }

            if (isMouseHovering)
            {
                // Pushing the timestamp forward on every hovered frame means the full delay
                // restarts once the pointer leaves, rather than switching at once.
                lastSwitchTime = Time.realtimeSinceStartup;
                return;
            }

            if (Time.realtimeSinceStartup - lastSwitchTime > delayBetweenAutoSwitch)
            {
                // Wraps to the first entry. With 3 announcements and current 2, next becomes 3,
                // which is not below Count, so it resets to 0.
                var next = currentAnnouncementId + 1;

                if (next >= announcementDataSet.Count)
                {
                    next = 0;
                }
                
                DisplayAnnouncementData(next);
            }
        }

        #endregion
        
        public void OnPointerEnter(PointerEventData eventData)
        {
            isMouseHovering = true;
        }
        
        public void OnPointerExit(PointerEventData eventData)
        {
            isMouseHovering = false;
        }
        
        public void InitWithDevTestFiles()
        {
            // Removes the whole cache recursively, so no earlier live file or image is reused and
            // everything is fetched again from the dev test location.
            Directory.Delete(CachePath, true);
            Init(DevTestFilePath);
        }
        
        public void InitWithLiveFiles()
        {
            Init(RemoteFilePath);
        }
        
        public async void Init(string filePath)
        {
            // The cache folder must exist before downloads write into it.
            if (!Directory.Exists(CachePath))
            {
                Directory.CreateDirectory(CachePath);
            }
            
            // The downloads are awaited, so a slow network does not hold up the frames.
            isLoading = true;
            await PrepareAnnouncementData(filePath);
            isLoading = false;
            // The window may have been destroyed, its scene left, while they ran.
            if (this == null)
            {
                return;
            }
            SetUpDisplay();
            DisplayAnnouncementData(0);
        }

        private async Task<bool> TryDownloadFile(string remotePath, string localPath)
        {
            // Downloading into a side file first means a failed transfer leaves the previously
            // cached copy in place.
            var tempFilePath = localPath + ".tmp";

            try
            {
                using var client = new WebClient();
                await client.DownloadFileTaskAsync(remotePath, tempFilePath);
                
                // File.Delete does nothing when the target is missing, so the first download and a
                // replacing download follow the same path.
                File.Delete(localPath);
                File.Move(tempFilePath, localPath);
                
                return true;
            }
            catch (WebException ex)
            {
                DLogger.Error(818, $"Failed to download {remotePath} to {localPath}. Exception: {ex}", ErrorSeverity.Error, ProcessTag.Announcements);
                return false;
            }
        }
        
        public async Task PrepareAnnouncementData(string filePath)
        {
            var remoteAnnouncementData = filePath + "/" + fileNameAnnouncement;
            var localAnnouncementData = CachePathAnnouncementData;

            // Parsing reads the cached copy regardless of the download result, so an offline start
            // shows the last cached announcements.
            await TryDownloadFile(remoteAnnouncementData, localAnnouncementData);
            
            ParseAnnouncementData();

            foreach (var announcement in announcementDataSet)
            {
                if (announcement.imageRef == null)
                {
                    continue;
                }

                var remoteImageRef = filePath + "/" + announcement.imageRef;
                var localImageRef = CachePath + "/" + announcement.imageRef;                
                
                // An image already in the cache is kept as is and never re-fetched. Only new file
                // names are downloaded, one at a time.
                if (File.Exists(localImageRef))
                {
                    continue;
                }
                
                await TryDownloadFile(remoteImageRef, localImageRef);
            }
        }

        public void SetUpDisplay()
        {
            uiHeaders = new List<UIAnnouncementHeader>();

            // Clearing both layouts first keeps the children in step with the new list when Init
            // runs again on re-enable.
            _headerItems.DestroyAllChildren();
            _tabItems.DestroyAllChildren();
            
            uiTabs = new List<UIAnnouncementTab>();
            currentAnnouncementId = 0;
            // Records the header strip position before any slide animation moves it.
            _tabScrollingAreaInitialOffset = _headerItems.anchoredPosition;

            for(int i = 0, list = announcementDataSet.Count; i < list; i++)
            {
                var announcementData = announcementDataSet[i];
                
                var tabInstance = Instantiate(prefabTabButton, _tabItems).GetComponentInChildren<UIAnnouncementTab>(true);
                // The tab gets its index and this method as a callback, so clicking it displays
                // that announcement.
                tabInstance.Init(i, DisplayAnnouncementData);
                
                uiTabs.Add(tabInstance);
                
                var headerInstance = Instantiate(prefabHeaderSection, _headerItems)
                    .GetComponentInChildren<UIAnnouncementHeader>(true);

                var imagePath = announcementData.imageRef == null ? null : "file://" +CachePath + "/" + announcementData.imageRef;
                
                headerInstance.Init(announcementData.title, imagePath, announcementData.url);
                uiHeaders.Add(headerInstance);
            }
        }

        public void DisplayAnnouncementData(int announcementId)
        {
            // Set before validation, so even a rejected id delays the next automatic switch.
            lastSwitchTime = Time.realtimeSinceStartup;
            
            if (announcementId < 0)
            {
                DLogger.Error(819, $"Tried to display announcement data at id {announcementId}.", ProcessTag.Announcements);
                return;
            }
            
            if (announcementId >= announcementDataSet.Count)
            {
                DLogger.Error(820, $"Tried to display announcement data at id {announcementId}, which exceeds the length of the {nameof(announcementDataSet)}.", ProcessTag.Announcements);
                return;
            }

            var data = announcementDataSet[announcementId];
            
            _description.text = data.description;

            // Skipping the unhighlight when the id is unchanged avoids turning the current entry
            // off and on again.
            if (announcementId != currentAnnouncementId)
            {
                uiHeaders[currentAnnouncementId].SetUnhighlighted();
                uiTabs[currentAnnouncementId].SetUnhighlighted();
            }

            uiHeaders[announcementId].SetHighlighted();
            uiTabs[announcementId].SetHighlighted();

            currentAnnouncementId = announcementId;
            
            // Headers sit side by side, each one strip-width wide. With a width of 800 and id 2
            // the strip slides to -1600, putting the third header in view.
            var destinationX = _headerItems.sizeDelta.x * announcementId * -1;

            _headerItems.DOAnchorPosX(destinationX, animationDuration).SetEase(headerImageEase);
        }

        public void ParseAnnouncementData()
        {
            announcementDataSet = new List<AnnouncementData>();

            // Without a cached file, a single placeholder entry is shown, so the display always
            // has at least one item.
            if (!File.Exists(CachePathAnnouncementData))
            {
                var announcementData = new AnnouncementData
                {
                    title = "Failed to Load Announcements",
                    description = "We were unable to connect to the server. Please check your internet connection.",
                    imageRef = null
                };
                
                announcementDataSet.Add(announcementData);
                return;
            }

            // A date line holds an optional start, a dash and a required end, each written as
            // d/d/d h:m. A line such as " - d/d/d h:m" sets only the end.
            var regexDate = new System.Text.RegularExpressions.Regex(@"^(\d+/\d+/\d+ \d+:\d+)?\s*-\s*(\d+/\d+/\d+ \d+:\d+)$");
            // Matches a bare file name with no dot before one jpeg, jpg or png extension.
            // "banner.png" matches, but "a.b.png" does not and would become description text.
            var regexImageRef = new System.Text.RegularExpressions.Regex(@"^([^\.]+)\.(jpeg|jpg|png)$");
            var regexProtocolUrl = new System.Text.RegularExpressions.Regex(@"^https?:");
            var regexCommentUrl = new System.Text.RegularExpressions.Regex(@"^//");
            var list = new List<AnnouncementData>();
            AnnouncementData currentAnnouncementData = null;

            // Announcements are blocks separated by blank lines. The first line of a block is the
            // title. Later lines are tested in turn as a date, a URL, then an image; anything else
            // is appended to the description.
            foreach (var line0 in File.ReadAllLines(CachePathAnnouncementData))
            {
                var line = line0.Trim();

                // Lines starting with // after trimming are skipped anywhere, and they do not end
                // a block.
                if (regexCommentUrl.IsMatch(line))
                {
                    continue;
                }

                if (line.IsEmpty())
                {
                    currentAnnouncementData = null;
                    continue;
                }

                if (currentAnnouncementData == null)
                {
                    currentAnnouncementData = new AnnouncementData();
                    list.Add(currentAnnouncementData);
                    
                    currentAnnouncementData.title = line;
                    continue;
                }

                var dateMatch = regexDate.Match(line);

                if (dateMatch.Success)
                {
                    var startDateRaw = dateMatch.Groups[1].Value;
                    var endDateRaw = dateMatch.Groups[2].Value;

                    if (!startDateRaw.IsEmpty())
                    {
                        // Appending " +0000" makes the text parse as UTC. DateTime.Parse then
                        // converts it to local time, which matches the DateTime.Now comparisons
                        // below.
                        currentAnnouncementData.startDate = DateTime.Parse(startDateRaw + " +0000", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    
                    if (!endDateRaw.IsEmpty())
                    {
                        currentAnnouncementData.endDate = DateTime.Parse(endDateRaw + " +0000", System.Globalization.CultureInfo.InvariantCulture);
                    }
                    
                    continue;
                }
                
                if (regexProtocolUrl.IsMatch(line))
                {
                    currentAnnouncementData.url = line;
                    continue;
                }
                
                if (regexImageRef.IsMatch(line))
                {
                    currentAnnouncementData.imageRef = line;
                    continue;
                }

                if (currentAnnouncementData.description == null)
                {
                    currentAnnouncementData.description = line;
                }
                else
                {
                    currentAnnouncementData.description += "\n" + line;
                }
            }

            // The comparisons use nullable DateTime, so a missing start or end yields false and
            // never filters that announcement out.
            foreach (var announcementData in list)
            {
                if (DateTime.Now < announcementData.startDate)
                {
                    continue;
                }
                
                if (DateTime.Now > announcementData.endDate)
                {
                    continue;
                }
                
                announcementDataSet.Add(announcementData);
            }

        }
    }
}
