using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

using Newtonsoft.Json;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Steamworks;

namespace Defiance
{
    public static partial class UnityUtility
    {
        public partial class ResourceRequestAwaiter<T>
            where T : UnityEngine.Object
        {
            private ResourceRequest request;
            private TaskCompletionSource<T> tcs = new TaskCompletionSource<T>();

            public ResourceRequestAwaiter(ResourceRequest request)
            {
                this.request = request;
                this.request.completed += this.OnCompleted;
            }

            public Task<T> GetAsync() { return tcs.Task; }

            public static Task<T> Load(string path)
            {
                ResourceRequestAwaiter<T> awaiter = new ResourceRequestAwaiter<T>(Resources.LoadAsync<T>(path));

                return awaiter.GetAsync();
            }
        }

        /// <summary> Instantiate a component at a given path. </summary>
        /// <typeparam name="T"> The type of component. </typeparam>
        /// <returns> The component instantiated. </returns>
        public static T CreateInstance<T>(string filePath)
            where T : Component
            => UnityEngine.Object.Instantiate(Resources.Load<GameObject>(filePath)).GetComponent<T>();

        /// <summary> Whether the mouse is off-screen of the primary display monitor. </summary>
        public static bool IsMouseOffScreen() => (Input.mousePosition.x <= 0 || Input.mousePosition.y <= 0 || Input.mousePosition.x >= Screen.width || Input.mousePosition.y >= Screen.height);

        /// <summary> Whether the mouse is hovering over a UI component in the primary UI canvas. </summary>
        /// <returns> Whether the mouse is hovered over a UI component. </returns>
        public static bool IsMouseOverUI() => EventSystem.current.IsPointerOverGameObject();

        /// <summary> Whether the game is in the editor. </summary>
        /// <returns> Whether the game is in the unity editor. </returns>
        public static bool IsInEditorMode()
        {
#if UNITY_EDITOR
            return true;
#else
            return false;
#endif
        }

        public static List<T> FindAllObjectsInScene<T>(bool includeInactive = true)
            => UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(go => go.GetComponentsInChildren<T>(includeInactive)).ToList();

        /// <summary> Destroys all children used in a given transform. </summary>
        public static void DestroyChildrenOf(Transform parent)
        {
            foreach (Transform child in parent)
                UnityEngine.Object.Destroy(child.gameObject);
        }

        /// <summary> Destroys all children of a game object except the given one. </summary>
        internal static void ClearAllOtherChildren(GameObject go, Transform keeper)
        {
            List<GameObject> children = new List<GameObject>();
            foreach (Transform child in go.transform)
                if (child != keeper) children.Add(child.gameObject);
            children.ForEach(child => UnityEngine.Object.Destroy(child.gameObject));
        }

        /// <summary> Loads a resource asset in the editor. </summary>
        /// <returns> The ScriptableObject. </returns>
        public static T LoadResourceInEditor<T>(string path, string extension = ".asset")
            where T : UnityEngine.Object
        {
            UnityEngine.Object obj = Resources.Load(path);

            if (obj == null)
            {
                return null;
            }

            return (T)obj;
        }

        /// <summary> Selects the inspector window in editor. </summary>
        public static void FocusInspectorWindow()
        { }

        /// <summary> Rasterize a line by returning the path of grids on it. </summary>
        public static List<Vector2> RasterizeLine(Vector2 from, Vector2 to)
        {
            List<Vector2> rasterized = new List<Vector2>();

            int x0 = (int)from.x;
            int x1 = (int)to.x;
            int y0 = (int)from.y;
            int y1 = (int)to.y;
            int dx = x1 - x0;
            int dy = y1 - y0;
            float steps = Mathf.Sqrt(dx * dx + dy * dy);
            int step = Mathf.FloorToInt(steps);

            for (int i = 0; i <= step; i++)
            {
                float time = step == 0 ? 0 : (float)i / step;
                float x = Mathf.Lerp(x0, x1, time);
                float y = Mathf.Lerp(y0, y1, time);
                rasterized.Add(new Vector2(
                    Mathf.FloorToInt(x),
                    Mathf.FloorToInt(y)));
            }
            
            return rasterized;
        }

        /// <summary> Coroutine that fades a canvas group. </summary>
        /// <param name="canvasGroup"> The canvas group. </param>
        /// <param name="aValue"> The value to change opacity to. (0.0f - 1.0f) </param>
        /// <param name="aTime"> The time it takes to fade completely. </param>
        /// <param name="deactivate"> If true, the gameObject is deactivated. </param>
        /// <returns> An enumerator which represents the coroutine. </returns>
        public static IEnumerator Fade(CanvasGroup canvasGroup, float aValue, float aTime, bool deactivate)
        {
            float start = canvasGroup.alpha;
            float t = 0.0f;

            if (!canvasGroup.gameObject.activeSelf) canvasGroup.gameObject.SetActive(true);

            while (t <= aTime)
            {
                t += Time.deltaTime;
                canvasGroup.alpha = Mathf.Lerp(start, aValue, t / aTime);
                yield return null;
            }

            if (deactivate) canvasGroup.gameObject.SetActive(false);
        }

        /// <summary> Coroutine that fades a UI image. </summary>
        /// <param name="image"> The image. </param>
        /// <param name="aValue"> The value to change opacity to. (0.0f - 1.0f) </param>
        /// <param name="aTime"> The time it takes to fade completely. </param>
        /// <param name="deactivate"> If true, the gameObject is deactivated. </param>
        /// <returns> An enumerator which represents the coroutine. </returns>
        public static IEnumerator Fade(Image image, float aValue, float aTime, bool deactivate)
        {
            float start = image.color.a;
            float t = 0.0f;

            if (!image.gameObject.activeSelf) image.gameObject.SetActive(true);

            while (t <= aTime)
            {
                t += Time.deltaTime;
                float blend = Mathf.Lerp(start, aValue, t / aTime);
                image.color = new Color(image.color.r, image.color.g, image.color.b, blend);
                yield return null;
            }

            if (deactivate) image.gameObject.SetActive(false);
        }

        /// <summary> Coroutine that zooms in/out on a given camera. </summary>
        /// <param name="cameraToZoom"> The camera. </param>
        /// <param name="aValue"> The final zoom value to change to. </param>
        /// <param name="aTime"> The time it takes to zoom completely. </param>
        /// <returns> An enumerator which represents the coroutine. </returns>
        public static IEnumerator ZoomCamera(Camera cameraToZoom, float aValue, float aTime)
        {
            float start = cameraToZoom.orthographicSize;
            float t = 0.0f;

            while (t <= aTime)
            {
                t += Time.deltaTime;
                float blend = Mathf.Lerp(start, aValue, t / aTime);
                cameraToZoom.orthographicSize = blend;
                yield return null;
            }
        }

        /// <summary> Get the true duration of a particle system with respect to its maximum bounds (lifetime, delay, and duration). </summary>
        /// <param name="particleSystem"> The particle system. </param>
        /// <returns> The true duration. </returns>
        public static float GetTrueParticleSystemDuration(ParticleSystem particleSystem)
            => particleSystem.main.duration + particleSystem.main.startDelay.constantMax + particleSystem.main.startLifetime.constantMax;

        /// <summary> Flips the passed tranform on the X-axis. </summary>
        /// <param name="transform"> The transform to flip on the X-axis. </param>
        public static void FlipOnX(Transform transform)
            => transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, transform.localScale.z);

        public static void MovePivotTowards(RectTransform parentRectTransform, RectTransform pivotRectTransform, Vector3 target)
        {
            // target position relative to the rect.
            Vector3[] corners = new Vector3[4];
            parentRectTransform.GetWorldCorners(corners);
            Vector3 relativeTargetPosition = target - corners[0];

            // rect size.
            float width = corners[3].x - corners[0].x;
			float height = corners[1].y - corners[0].y;

            // calculate the pivot value.
            Vector2 calculatedPivot = new Vector2(
                width == 0 ? 0 : Mathf.Clamp(relativeTargetPosition.x, 0f, width) / width,
                height == 0 ? 0 : Mathf.Clamp(relativeTargetPosition.y, 0f, height) / height);    

            // apply the transformations.
            pivotRectTransform.pivot = calculatedPivot;
            pivotRectTransform.anchorMin = calculatedPivot;
            pivotRectTransform.anchorMax = calculatedPivot;
        }

        /// <summary> Places UI next to the mouse. </summary>
        /// <param name="rectTransform"> The UI transform to position next to the mouse. </param>
        /// <param name="xOffset"> The pixel offset horizontally from the mouse. </param>
        public static void PlaceUINextToMouse(RectTransform rectTransform, float xOffset = 50f, bool doSetPosition = true)
        {
            float posX = Input.mousePosition.x;
            float posY = Input.mousePosition.y;
            
            if (Input.mousePosition.x >= Screen.width / 2) posX += xOffset + Mathf.Abs(rectTransform.sizeDelta.x) / 2;
            else posX -= xOffset + Mathf.Abs(rectTransform.sizeDelta.x) / 2;

            if (Input.mousePosition.y <= Screen.height / 2) posY -= rectTransform.sizeDelta.y / 2;
            else posY += rectTransform.sizeDelta.y / 2;

            if (doSetPosition) rectTransform.gameObject.transform.position = new Vector3(
                posX,
                posY,
                0);

            // off-screen fix
            if (Input.mousePosition.y > Screen.height / 2)
            {
                SetPivotPoints(rectTransform, 1f);

                float offsetY = rectTransform.anchoredPosition.y;
                if (doSetPosition && offsetY > 0) rectTransform.gameObject.transform.position = new Vector3(
                    rectTransform.gameObject.transform.position.x,
                    rectTransform.gameObject.transform.position.y - offsetY,
                    0);
            } else
            {
                SetPivotPoints(rectTransform, 0);

                float offsetY = rectTransform.anchoredPosition.y;
                if (doSetPosition && offsetY < 0) rectTransform.gameObject.transform.position = new Vector3(
                    rectTransform.gameObject.transform.position.x,
                    rectTransform.gameObject.transform.position.y - offsetY,
                    0);
            }

        }

        /// <summary>
        /// Instantiates the prefab to a transform cleaning the name e.g. (Clone).
        /// </summary>
        /// <param name="parent"> The parent to instantiate to. </param>
        /// <param name="child"> The prefab to instantiate. </param>
        /// <param name="toSiblingIndex"> The index to move the instantiated object to. </param>
        public static GameObject InstantiateGUIChild(this Transform parent, GameObject child, int? toSiblingIndex = null)
        {
            GameObject clonedChild = UnityEngine.Object.Instantiate(child);
            clonedChild.SetActive(false);
            clonedChild.transform.SetParent(parent);
            clonedChild.transform.localScale = new Vector3(1f, 1f, 1f);
            clonedChild.transform.localPosition = new Vector3(0f, 0f, 0f);
            if (toSiblingIndex.HasValue) clonedChild.transform.SetSiblingIndex(toSiblingIndex.Value);
            clonedChild.SetActive(true);
            return clonedChild;
        }


        /// <summary> Sets the pivot points of a rect transform. </summary>
        /// <param name="rectTransform"> The rect transform. </param>
        /// <param name="value"> The pivot point value. </param>
        private static void SetPivotPoints(RectTransform rectTransform, float value)
        {
            rectTransform.pivot = new Vector2(rectTransform.pivot.x, value);
            rectTransform.anchorMin = new Vector2(rectTransform.anchorMin.x, value);
            rectTransform.anchorMax = new Vector2(rectTransform.anchorMax.x, value);
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransform);
            rectTransform.ForceUpdateRectTransforms();
        }

        /// <summary> Gets device information </summary>
        public static Dictionary<string, Dictionary<string, string>> GetDeviceInfo()
        {
            Dictionary<string, Dictionary<string, string>> deviceInfo = new Dictionary<string, Dictionary<string, string>>()
            {
                { "Launcher", new Dictionary<string, string>
                    {
                        { "IsEditor", Application.isEditor.ToString() }
                    }
                },
                { "Operating System", new Dictionary<string, string>
                    {
                        { "Operating System", SystemInfo.operatingSystem.ToString() },
                        { "Operating System Family", SystemInfo.operatingSystemFamily.ToString() },
                    }
                },
                { "Display Information", new Dictionary<string, string>
                    {
                        { "Game Window Width", Screen.width.ToString() },
                        { "Game Window Height", Screen.height.ToString() },
                        { "Screen Current Resolution", Screen.currentResolution.ToString() },
                        { "Screen Supported Resolution", string.Join(", ", Screen.resolutions) },
                        { "Is Full Screen", Screen.fullScreen.ToString() },
                        { "Full Screen Mode", Screen.fullScreenMode.ToString() }
                    }
                },
                { "Processor", new Dictionary<string, string>
                    {
                        { "Type", SystemInfo.processorType.ToString() },
                        { "Rendering Threading Mode", SystemInfo.renderingThreadingMode.ToString() },
                        { "Thread Count", SystemInfo.processorCount.ToString() },
                        { "Frequency", SystemInfo.processorFrequency.ToString() }
                    }
                },
                { "Memory", new Dictionary<string, string>
                    {
                        { "System Memory Size", SystemInfo.systemMemorySize.ToString() },
                    }
                },
                { "Graphics Device Info", new Dictionary<string, string>
                    {
                        { "Name", SystemInfo.graphicsDeviceName.ToString() }
                    }
                },
                { "Regional Info", RegionalInfo.CurrentInfo.ToDataDictionary() },
                { "Steam Information", new Dictionary<string, string>
                    {
                        { "Steam Initialized", SteamManager.Initialized.ToString() },
                        { "App Build ID", SteamManager.Initialized ? SteamApps.GetAppBuildId().ToString() : "NA" },
                        { "Is in Beta", SteamManager.Initialized ? SteamApps.GetCurrentBetaName(out _, 0).ToString() : "NA"},
                        { "Account Steam ID", SteamManager.Initialized ? SteamUser.GetSteamID().ToString() : "NA"},
                        { "Account Username", SteamManager.Initialized ? SteamFriends.GetPersonaName().ToString() : "NA"},
                        { "App Active Duration (in Seconds)", SteamManager.Initialized ? SteamUtils.GetSecondsSinceAppActive().ToString() : "NA"},
                        { "Earliest Purchase Unix Timestamp", SteamManager.Initialized ? SteamApps.GetEarliestPurchaseUnixTime(SteamUtils.GetAppID()).ToString() : "NA"},
                        { "Subscribed", SteamManager.Initialized ? SteamApps.BIsSubscribed().ToString() : "NA"},
                        { "Subscribed From Family Sharing", SteamManager.Initialized ? SteamApps.BIsSubscribedFromFamilySharing().ToString() : "NA"},
                        { "Subscribed From Timed Trial", SteamManager.Initialized ? SteamApps.BIsTimedTrial(out _, out _).ToString() : "NA"},
                        { "Subscribed From Free Weekend", SteamManager.Initialized ? SteamApps.BIsSubscribedFromFreeWeekend().ToString() : "NA"},
                        { "DLC Count", SteamManager.Initialized ? SteamApps.GetDLCCount().ToString() : "NA"},
                        { "Is Overlay Enabled", SteamManager.Initialized ? SteamUtils.IsOverlayEnabled().ToString() : "NA"},
                        { "Is Steam China Launcher", SteamManager.Initialized ? SteamUtils.IsSteamChinaLauncher().ToString() : "NA"},
                        { "Is Steam in Big Picture Mode", SteamManager.Initialized ? SteamUtils.IsSteamInBigPictureMode().ToString() : "NA"},
                        { "Is Steam Running in VR", SteamManager.Initialized ? SteamUtils.IsSteamRunningInVR().ToString() : "NA"},
                        { "Is Steam Running on Steam Deck", SteamManager.Initialized ? SteamUtils.IsSteamRunningOnSteamDeck().ToString() : "NA"},
                        { "Is VR Headset Streaming Enabled", SteamManager.Initialized ? SteamUtils.IsVRHeadsetStreamingEnabled().ToString() : "NA"},
                    }
                }
            };

            return deviceInfo;
        }

        /// <summary> Gets device information </summary>
        public static string GetDeviceInfoAsString(string lineSeparator = "\n")
        {

            StringBuilder sb = new StringBuilder();
            Dictionary<string, Dictionary<string, string>> deviceInfo = GetDeviceInfo();

            foreach (KeyValuePair<string, Dictionary<string, string>> dict in deviceInfo)
            {
                sb.AppendLine(dict.Key);

                foreach (KeyValuePair<string, string> element in dict.Value)
                    sb.AppendFormat("{0}\t{1}: {2}", lineSeparator, element.Key, element.Value);

                sb.Append(lineSeparator);
            }

            return sb.ToString();
        }

        /// <summary> Gets device information </summary>
        public static string GetDeviceInfoAsJSON()
            => JsonConvert.SerializeObject(GetDeviceInfo());

        /// <summary>
        /// Instantiates a gameobject with a component of T attached.
        /// </summary>
        /// <typeparam name="T"> The type of component to create. </typeparam>
        public static T InstantiatePermanentInstanceOf<T>()
            where T : Component
        {
            GameObject newGO = new GameObject(typeof(T).ToString(), typeof(T));
            UnityEngine.Object.DontDestroyOnLoad(newGO);
            return newGO.GetComponent<T>();
        }
    }
}
