using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace Archmage.Archopedia
{
    /// <summary>
    /// A class to contain Content to present in an ArchopediaArticle.
    /// </summary>
    public class Content
    {
        private string title;
        private List<SubContent> content;

        public Content(string title, List<SubContent> content)
        {
            this.title = title;
            this.content = content;
        }

        public string GetTitle()
        {
            return title;
        }

        public List<SubContent> GetContent()
        {
            return content;
        }
    }

    /// <summary>
    /// Base class for Content used to display ArchopediaArticles.
    /// </summary>
    public abstract class SubContent
    {
        /// <summary>
        /// Every prefab is loaded from this Resources folder plus the name GetPrefabName returns.
        /// </summary>
        private string prefabPath = "Prefabs/Archopedia/";
        private GameObject prefab;

        public SubContent()
        {
            // Runs in the base constructor, so an override of GetPrefabName must not depend on
            // fields set in the subclass constructor.
            LoadPrefab();
        }

        /// <summary>
        /// Get the prefab object for the element to use when being displayed in the Archopedia.
        /// </summary>
        /// <returns>A GameObject prefab</returns>
        public GameObject GetDisplayPrefab()
        {
            return prefab;
        }

        /// <summary>
        /// Gets the name of the prefab to use when being displayed in the Archopedia.
        /// Used by LoadPrefab to find the correct file.
        /// </summary>
        /// <returns>Name of the subclass's prefab to display</returns>
        public abstract string GetPrefabName();

        /// <summary>
        /// Pass in the GameObject to fill in with the content this object represents.
        /// </summary>
        /// <param name="gameObject">GameObject prefab to fill in</param>
        public abstract void SetContent(GameObject gameObject);

        public void LoadPrefab()
        {
            // Resources.Load returns null if no prefab of that name exists under the folder.
            prefab = Resources.Load<GameObject>(prefabPath + GetPrefabName());
        }
    }

    /// <summary>
    /// Subclass that contains an image for contents of an ArchopediaArticle.
    /// </summary>
    public class AImage : SubContent
    {
        private Sprite sprite;

        /// <summary>
        /// A missing sprite is logged, and SetContent then assigns a null sprite.
        /// </summary>
        public AImage(string filename)
        {
            // The filename is a Resources path without its file extension.
            sprite = Resources.Load<Sprite>(filename);
            if (sprite == null)
            {
                Debug.LogError("Failed to find file for Archopedia image content " + filename);
            }
        }

        public override string GetPrefabName()
        {
            return "SubContentImage";
        }

        public override void SetContent(GameObject gameObject)
        {
            gameObject.GetComponentInChildren<Image>().sprite = sprite;
        }
    }

    /// <summary>
    /// Subclass that contains a video for contents of an ArchopediaArticle.
    /// </summary>
    public class AVideo : SubContent
    {
        private VideoClip videoClip;

        public AVideo(string filename)
        {
            // The filename is a Resources path without its file extension.
            videoClip = Resources.Load<VideoClip>(filename);
            if (videoClip == null)
            {
                Debug.LogError("Failed to find file for Archopedia video content " + filename);
            }
        }

        public override string GetPrefabName()
        {
            return "SubContentVideo";
        }

        public override void SetContent(GameObject gameObject)
        {
            gameObject.GetComponentInChildren<VideoPlayer>().clip = videoClip;
            // Multiplying by 1.0f forces float division, e.g. 1920 by 1080 gives about 1.78; a
            // missing clip makes this throw.
            gameObject.GetComponentInChildren<AspectRatioFitter>().aspectRatio = 1.0f * videoClip.width / videoClip.height;
        }
    }

    /// <summary>
    /// Subclass that contains text for contents of an ArchopediaArticle.
    /// These can be headers or text typed with TextMeshPro.
    /// </summary>
    public class AText : SubContent
    {
        private string text;

        public AText(string text)
        {
            this.text = text;
        }

        public override string GetPrefabName()
        {
            return "SubContentText";
        }

        public override void SetContent(GameObject gameObject)
        {
            // Unlike the image and video, the text component must be on the root object, not a
            // child.
            gameObject.GetComponent<TMP_Text>().text = text;
        }
    }

    /// <summary>
    /// Subclass that spaces out two elements of an ArchopediaArticle.
    /// </summary>
    public class ASpacer : SubContent
    {
        public override string GetPrefabName()
        {
            return "SubContentSpacer";
        }

        public override void SetContent(GameObject gameObject)
        {
            // Do nothing.
        }
    }

    ///<summary>
    /// Abstract class that all the Header classes are subclassing, just for a simpler way to define text.
    ///</summary>
    public abstract class AHeaderBase : SubContent
    {
        /// <summary>
        /// Each subclass supplies only its prefab name; all headers share this text handling.
        /// </summary>
        private string text;

        public AHeaderBase(string text)
        {
            this.text = text;
        }

        public override void SetContent(GameObject gameObject)
        {
            gameObject.GetComponent<TMP_Text>().text = text;
        }
    }

    /// <summary>
    /// Use this element to signify a major header in an ArchopediaArticle.
    /// For visual differentiation, use for only the largest points in a title.
    /// </summary>
    public class AHeader1 : AHeaderBase
    {
        public AHeader1(string text) : base(text)
        {

        }

        public override string GetPrefabName()
        {
            return "SubContentHeader1";
        }
    }

    /// <summary>
    /// Use this element to signify a medium sized header in an ArchopediaArticle.
    /// For visual differentiation, use for only the second largest points in a title.
    /// </summary>
    public class AHeader2 : AHeaderBase
    {
        public AHeader2(string text) : base(text)
        {

        }

        public override string GetPrefabName()
        {
            return "SubContentHeader2";
        }
    }

    /// <summary>
    /// Use this element to signify the smallest sized header in an ArchopediaArticle.
    /// For visual differentiation, use for only the lessest of points in a title.
    /// </summary>
    public class AHeader3 : AHeaderBase
    {
        public AHeader3(string text) : base(text)
        {

        }

        public override string GetPrefabName()
        {
            return "SubContentHeader3";
        }
    }
}
