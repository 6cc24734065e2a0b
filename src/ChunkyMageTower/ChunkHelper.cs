/*
 * Shows one grid cell of the tower and rebuilds its icon buttons whenever the tower's mode
 * changes. Setup records the grid coordinates and subscribes the chunk to SceneChunkyMageTower.
 * OnChangeMode then toggles the edit and play holders, forwards the mode to Owned, clears
 * ButtonContainer and calls SpawnIcons. SpawnIcons asks the ChunkHelperOwned on the same
 * GameObject for icons, filters them by mode and loads each prefab from Resources. In edit mode
 * each icon calls GearClicked with this chunk, and in play mode it runs the icon's own OnClick.
 */
using Defiance;
using UnityEngine;
using UnityEngine.UI;
using Archmage.ChunkyMageTower.SelectRoomIcon;
using TMPro;

namespace Archmage.ChunkyMageTower
{
    public class ChunkHelper : MonoBehaviour
    {
        [SerializeField] public RectTransform RootTransform;

        [SerializeField] public TextMeshProUGUI benefitsText;

        [SerializeField] public new ParticleSystem particleSystem;

        [SerializeField] public Animator animator;
        
        [SerializeField] public Image backgroundImage;
        [SerializeField] public Image ladderImage;
        [SerializeField] public Image foregroundImage;

        /// <summary>
        /// Grid coordinates assigned by Setup.
        /// </summary>
        [HideInNormalInspector] public int X;
        [HideInNormalInspector] public int Y;

        [HideInNormalInspector] public GameObject SelectGameObject;
        [HideInNormalInspector] public GameObject EditGameObject;

        public GameObject IconHolder;
        public GameObject ButtonContainer;

        /// <summary>
        /// Starts at 0; nothing in this class changes it.
        /// </summary>
        [HideInNormalInspector] public int ProvidesGrounding = 0;

        [SerializeField] public ChunkHelperOwned Owned;

        private bool iconsSpawned = false;

        public void Setup(MageTower tower, int x, int y)
        {
            X = x;
            Y = y;

            SceneChunkyMageTower.Subscribe(this);
        }

        public virtual void UpdateTile(MageTower mageTower)
        {

        }

        public virtual void OnChangeMode(MageTower tower, MageTowerMode mode)
        {
            // In edit mode only EditGameObject is active, and in play mode only IconHolder is; any
            // other mode hides both.
            EditGameObject.SetActive(mode == MageTowerMode.EditMode);
            IconHolder.SetActive(mode == MageTowerMode.PlayMode);

            Owned.OnChangeMode(tower, mode);

            // Runs before SpawnIcons, which instantiates into this same container.
            ButtonContainer.transform.DestroyAllChildren();

            SpawnIcons(tower, mode);
        }

        public void SetBackground(Sprite backgroundData, Color color)
        {
            // A null sprite keeps the current sprite, but the color is still applied.
            if (backgroundData != null)
            {
                backgroundImage.sprite = backgroundData;
            }
            backgroundImage.color = color;
        }

        public void SetForegroundColor(Color color)
        {
            foregroundImage.color = color;
        }

        public void SetLadderColor(Color color)
        {
            ladderImage.color = color;
        }

        private void SpawnIcons(MageTower tower, MageTowerMode mode)
        {
            // Found with GetComponent rather than through the Owned field; if it is missing, an
            // error is logged and no icons spawn.
            var chunkHelperOwned = GetComponent<ChunkHelperOwned>();
            if (chunkHelperOwned == null)
            {
                Debug.LogError("Spawning icons for a chunk, but that chunk doesn't have a ChunkHelperOwned");
                return;
            }
            var iconsForRoom = chunkHelperOwned.GetIconsForRoom(tower, this);


            foreach (var option in iconsForRoom)
            {
                // Icons hidden in this mode are skipped; later icons still spawn.
                if (mode == MageTowerMode.PlayMode && !option.ViewInPlayMode)
                    continue;

                if (mode == MageTowerMode.EditMode && !option.ViewInEditMode)
                    continue;

                // Icons with a null or empty path get no prefab. A path that Resources.Load can't
                // find logs an error and skips only that icon.
                if (option.Icon != "" && option.Icon != null)
                {
                    GameObject prefab = Resources.Load<GameObject>(option.Icon);

                    if (prefab == null)
                    {
                        Debug.LogError("Can't instantiate prefab cause it couldn't be found: " + option.Icon);
                        continue;
                    }

                    GameObject go = Instantiate(prefab, ButtonContainer.transform);

                    // A prefab without MageTowerIconBase stays instantiated in the container but
                    // gets no text, tooltip or listener.
                    var rl = go.GetComponent<MageTowerIconBase>();
                    if (rl != null)
                    {
                        rl.SetText(option.Text);

                        // For any mode other than edit and play, neither visibility filter above
                        // applies and the icon gets only its text.
                        if (mode == MageTowerMode.EditMode)
                        {
                            rl.Gear.SetActive(true);
                            rl.MainButton.onClick.AddListener(() =>
                            {
                                SceneChunkyMageTower.GearClicked(this);
                            });
                            rl.SetTooltip("Edit Room");
                        }
                        else if (mode == MageTowerMode.PlayMode)
                        {

                            rl.Gear.SetActive(false);
                            if (option.OnClick != null)
                            {
                                rl.MainButton.onClick.AddListener(() =>
                                {
                                    // Each listener captures its own loop option, so a click runs
                                    // that icon's OnClick with this chunk.
                                    option.OnClick.Invoke(this);
                                });
                                rl.SetTooltip("Use Room");
                            }
                            else
                            {
                                rl.SetTooltip("No Actions Available");
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("Tried to add room label button but it's not a MageTowerIconBase");
                    }

                }
            }
        }

    }
    
}
