/*
 * Runs an encyclopedia window: a nested side menu is built from an index text resource, and
 * picking an entry loads that entry's content file into a scrolling display. Awake caches tagged
 * children and the button prefab before Start wires the close button and builds the menu. Each
 * menu node carries its spawned button as payload, and every visibility method works by toggling
 * those payloads, so AssembleMenu must have run before any of them. Open and Close fade a
 * CanvasGroup; Close deactivates the object once its fade ends.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Defiance;
using QFSW.QC;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LayoutElement = UnityEngine.UI.LayoutElement;

namespace Archmage
{
    [CommandPrefix("WindowArchopedia.")]
    public class WindowArchopedia : MonoBehaviour
    {
        /// <summary>
        /// These paths are relative to a Resources folder and carry no file extension, as
        /// Resources.Load expects.
        /// </summary>
        private string sideMenuButtonPrefabPath = "Prefabs/Archopedia/SideMenuButton";
        private string headerFilePath = "Data/Archopedia/index";
        /// <summary>
        /// Each content file must be named exactly like its menu node, because LoadContent builds
        /// the path as this folder + "/" + node name.
        /// </summary>
        private string contentFolderPath = "Data/Archopedia/Content";
        private float fadeDuration = 0.25f;

        /// <summary>
        /// Indent per menu depth: a node at depth 2 gets a spacer minWidth of 2 * 10 = 20.
        /// </summary>
        [SerializeField]
        private int spacerSizeIncrement = 10;
        /// <summary>
        /// Darkening per depth: at depth 2 the button colour, alpha included, is multiplied by 1 -
        /// 2 * 0.1 = 0.8.
        /// </summary>
        [SerializeField]
        private float colourModifier = 0.1f;
        /// <summary>
        /// Text scale for every button below the top level, that is depth &gt; 0.
        /// </summary>
        [SerializeField]
        private float subItemTextSizeMultiplier = 0.75f;

        //Components
        private CanvasGroup canvasGroup;
        private Button buttonClose;
        private GameObject sideMenuButtonPrefab;

        private Transform sideMenuTransform;
        private Transform contentDisplayTransform;

        /// <summary>
        /// Stays null until Start builds it.
        /// </summary>
        private NestedMenuTree menu;
        public ScrollRect mainScrollView;

        private void Awake()
        {
            this.canvasGroup = this.GetComponentInChildren<CanvasGroup>(true);
            this.buttonClose = this.gameObject.GetChildByCustomTag<Button>("Close", true);

            this.sideMenuTransform = this.gameObject.GetChildByCustomTag<Transform>("SideMenu", true);
            this.contentDisplayTransform = this.gameObject.GetChildByCustomTag<Transform>("ContentDisplay", true);

            this.sideMenuButtonPrefab = Resources.Load<GameObject>(this.sideMenuButtonPrefabPath);
        }

        private void Start()
        {
            this.buttonClose.onClick.AddListener(this.Close);

            this.AssembleMenu();
        }

        [ContextMenu("Open")]
        public void Open()
        {
            // If the window is already open, return so the fade-in is not restarted.
            if (this.gameObject.activeSelf)
            {
                return;
            }

            this.gameObject.SetActive(true);

            this.canvasGroup.DOFade(1, this.fadeDuration);
        }

        [ContextMenu("Close")]
        public void Close()
        {
            if (!this.gameObject.activeSelf)
            {
                return;
            }

            // activeSelf stays true until the fade completes, so an Open call during the fade
            // returns early and the window still ends up closed.
            this.canvasGroup.DOFade(0, this.fadeDuration).OnComplete(() => { this.gameObject.SetActive(false); });
        }

        private void AssembleMenu()
        {
            TextAsset headerFile = Resources.Load<TextAsset>(this.headerFilePath);

            // Buttons are spawned in the order GetAllNodes returns them, which is their order
            // under the side menu.
            this.menu = ArchopediaParser.CreateSideMenu(headerFile.text);

            foreach (NestedMenuTree.TreeNode node in this.menu.GetAllNodes())
            {
                this.CreateSideMenuButton(node);
            }

            List<string> validMenuNames = this.menu.GetAllNodeNames();

            TextAsset[] contentFiles = Resources.LoadAll<TextAsset>(this.contentFolderPath);

            //Perform a check to ensure that each content file is linked to a menu item.
            foreach (TextAsset contentFile in contentFiles)
            {
                // A content file with no menu entry is only logged; nothing is loaded for it and
                // nothing is removed.
                if (!validMenuNames.Contains(contentFile.name))
                {
                    DLogger.Error(514,
                        "No menu category was specified in the index file for " + contentFile.name,
                        ErrorSeverity.Low, ProcessTag.Archopedia);
                }
            }

            // Hiding every button first means only the top level stays visible; the first menu
            // item's content is then shown.
            this.SetAllButtonsHidden();


            this.ShowTopLevelButtons();
            this.LoadContent(this.menu.GetFirstMenuItem());
        }

        public void CreateSideMenuButton(NestedMenuTree.TreeNode node)
        {
            GameObject spawned = this.sideMenuTransform.InstantiateGUIChild(this.sideMenuButtonPrefab);

            int depth = node.GetDepth();

            int spacerWidth = depth * this.spacerSizeIncrement;

            spawned.GetChildByCustomTag<LayoutElement>("Spacer", true).minWidth = spacerWidth;

            TMP_Text text = spawned.GetChildByCustomTag<TMP_Text>("ButtonText", true);
            text.text = node.GetName();

            if (depth > 0)
            {
                // Only the label shrinks, so sub-items differ from top-level items by spacer,
                // colour and text size.
                text.transform.localScale = Vector3.one * this.subItemTextSizeMultiplier;
            }

            // Stored so the show and hide methods can reach this button from its node later.
            node.AddPayload(spawned);

            spawned.GetChildByCustomTag<Image>("Button", true).color *=
                (1 - (node.GetDepth() * this.colourModifier));

            spawned.GetChildByCustomTag<Button>("Button", true).onClick.AddListener(() =>
            {
                // The lambda captures this node, so each button navigates to its own entry.
                this.UpdateArchopedia(node);
            });
        }

        public void UpdateArchopedia(NestedMenuTree.TreeNode node)
        {
            // Hiding everything first and showing afterwards leaves visible only the node's
            // ancestors, children and siblings (itself among them) plus the top level.
            this.SetAllButtonsHidden();

            this.ShowParents(node);
            this.ShowChildren(node);
            this.ShowSiblings(node);
            this.ShowTopLevelButtons();

            // Old content is cleared before loading, so a missing file leaves the display empty.
            this.RemoveAllContent();
            this.LoadContent(node);
        }

        public void RemoveAllContent()
        {
            this.contentDisplayTransform.DestroyAllChildren();
        }

        public void LoadContent(NestedMenuTree.TreeNode node)
        {
            // Example: a node named Spells loads Data/Archopedia/Content/Spells.
            string path = this.contentFolderPath + "/" + node.GetName();

            TextAsset contentText = Resources.Load<TextAsset>(path);

            if (contentText == null)
            {
                DLogger.Error(515,
                    "If a content file was meant to be displayed, Couldn't find the file." + "\nPath:" + path,
                    ErrorSeverity.High, ProcessTag.Archopedia, ProcessTag.Resources);
                return;
            }

            List<Archopedia.SubContent> content = ArchopediaParser.ParseContentFileText(
                contentText.text);

            foreach (Archopedia.SubContent subContent in content)
            {
                // Each sub-content block supplies its own prefab and then fills the spawned copy.
                GameObject spawned = this.contentDisplayTransform.InstantiateGUIChild(subContent.GetDisplayPrefab());

                subContent.SetContent(spawned);
            }

            // A value of 1 scrolls the view back to the top for every newly loaded entry.
            this.mainScrollView.verticalNormalizedPosition = 1;
        }

        public void SetAllButtonsHidden()
        {
            foreach (NestedMenuTree.TreeNode node in this.menu.GetAllNodes())
            {
                GameObject spawned = node.GetPayload();

                this.HideItem(spawned);
            }
        }

        public void ShowParents(NestedMenuTree.TreeNode node)
        {
            List<NestedMenuTree.TreeNode> parents = node.GetAllParents();

            foreach (NestedMenuTree.TreeNode parent in parents)
            {
                GameObject spawned = parent.GetPayload();

                this.ShowItem(spawned);
            }
        }

        public void ShowChildren(NestedMenuTree.TreeNode node)
        {
            List<NestedMenuTree.TreeNode> children = node.GetChildren();

            foreach (NestedMenuTree.TreeNode child in children)
            {
                GameObject spawned = child.GetPayload();

                this.ShowItem(spawned);
            }
        }

        public void ShowTopLevelButtons()
        {
            // The root node is not shown itself; only its direct children form the top level.
            List<NestedMenuTree.TreeNode> children = this.menu.GetRoot().GetChildren();

            foreach (NestedMenuTree.TreeNode child in children)
            {
                GameObject spawned = child.GetPayload();
                TMP_Text text = spawned.GetChildByCustomTag<TMP_Text>("ButtonText", true);

                this.ShowItem(spawned);
            }
        }

        public void ShowSiblings(NestedMenuTree.TreeNode node)
        {
            List<NestedMenuTree.TreeNode> siblings = node.GetParent().GetChildren();

            foreach (NestedMenuTree.TreeNode sibling in siblings)
            {
                GameObject spawned = sibling.GetPayload();

                this.ShowItem(spawned);
            }
        }

        public void ShowItem(GameObject item)
        {
            item.SetActive(true);
        }

        public void HideItem(GameObject item)
        {
            item.SetActive(false);
        }
    }
}
