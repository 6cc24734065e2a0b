/*
 * One clickable cell of the combat grid. It turns Unity mouse callbacks into select, deselect and
 * action events, and shows a pulsing icon while highlighted. Create instantiates the prefab, and
 * Initialize places it, records the icon's base scale and hides all its visuals. Highlight and
 * Unhighlight drive one looping tween sequence held in animationSequence, and HideIcon and
 * ShowIcon fade the icon.
 */
using Archmage.DataStructure;
using Archmage.UI;
using DG.Tweening;
using Defiance;
using System;
using UnityEngine;
using static Defiance.ProcessTag;

namespace Archmage.Combat.UI
{
    public class UIBattleSpot : BaseUIElement
    {
        [Header("Components")]
        [GetByTag("MeshRenderer")]
        [SerializeField]
        private MeshRenderer meshRenderer;

        [GetByTag("Sprite")]
        [SerializeField]
        private SpriteRenderer sprite;

        [GetByTag("LineDown")]
        [SerializeField]
        private SpriteRenderer lineDown;

        [Header("Settings")]
        [SerializeField]
        private float pulseScale = 1.1f;
        [SerializeField]
        private float pulseDuration = 3;
        [SerializeField]
        private Ease pulseEase = Ease.InOutCubic;

        [SerializeField]
        private Vector3Int gridPosition;

        private bool isSelected = false;
        private bool isHighlighted;
        private Sequence animationSequence;
        private Vector3 startScale;

        public event Action<UIBattleSpot> OnSelect;
        public event Action<UIBattleSpot> OnDeselect;
        public event Action<UIBattleSpot> OnAction;

        private void Initialize(Vector3 worldOffset, Vector3Int gridPosition)
        {
            startScale = sprite.transform.localScale;

            transform.localPosition = worldOffset;
            this.gridPosition = gridPosition;

            animationSequence = null;

            meshRenderer.enabled = false;
            sprite.enabled = false;
            lineDown.enabled = false;
        }

        protected override void SetupInternal()
        {
        }

        /// <summary>
        /// Unity calls OnMouseOver every frame while the pointer is over the collider. The
        /// isSelected guard makes OnSelect fire once per hover.
        /// </summary>
        private void OnMouseOver()
        {
            if (isSelected)
            {
                return;
            }

            isSelected = true;
            RunOnHoverActive();
            OnSelect?.Invoke(this);
        }

        private void OnMouseExit()
        {
            if (!isSelected)
            {
                return;
            }

            isSelected = false;
            RunOnLeaveActive();
            OnDeselect?.Invoke(this);
        }

        /// <summary>
        /// A click counts only for a hovered spot, and only when the pointer is not over a UI
        /// element drawn on top.
        /// </summary>
        private void OnMouseUpAsButton()
        {
            if (!isSelected)
            {
                return;
            }

            if (UnityExtensions.IsPointerOverUIElement())
            {
                return;
            }

            OnAction?.Invoke(this);
        }

        /// <summary>
        /// The grid controller stores gridPosition as (x, depth, height), so z here is the height
        /// layer. Spots above layer 0 also show lineDown.
        /// </summary>
        private bool IsOnGroundLevel()
        {
            return gridPosition.z == 0;
        }

        public Vector3Int GetGridPosition()
        {
            return gridPosition;
        }

        public void Highlight(string image)
        {
            sprite.sprite = SpriteCache.GetIcon(image);
            meshRenderer.enabled = true;
            sprite.enabled = true;
            if (!IsOnGroundLevel())
            {
                lineDown.enabled = true;
            }
            // Killing the previous sequence first keeps repeated highlights from stacking tweens.
            // With the defaults, the icon grows to 1.1 times its start scale over 1.5 seconds and
            // shrinks back over 1.5 seconds, looping forever (-1).
            animationSequence?.Kill();
            animationSequence = DOTween.Sequence();
            animationSequence.Append(sprite.transform.DOScale(startScale * pulseScale, pulseDuration / 2).SetEase(pulseEase));
            animationSequence.Append(sprite.transform.DOScale(startScale, pulseDuration / 2).SetEase(pulseEase));
            animationSequence.SetLoops(-1);
            animationSequence.Play();

            isHighlighted = true;
        }

        public void Unhighlight()
        {
            if (!isHighlighted)
            {
                return;
            }
            isHighlighted = false;

            animationSequence?.Kill();
            animationSequence = null;

            // A killed tween can leave the icon mid-pulse, so the scale goes back to the value
            // captured in Initialize.
            sprite.transform.localScale = startScale;

            meshRenderer.enabled = false;
            sprite.enabled = false;
            lineDown.enabled = false;
        }

        /// <summary>
        /// The fade always runs. The punch on the whole spot plays only while the icon is enabled,
        /// which means while it is highlighted.
        /// </summary>
        public void HideIcon()
        {
            sprite.DOFade(0f, 0.2f);

            if (sprite.enabled)
            {
                var punchStrength = Vector3.one * 0.4f;
                transform.DOPunchScale(punchStrength, 0.2f, 10, 1f);
            }
        }

        /// <summary>
        /// Only restores alpha; a sprite disabled by Unhighlight stays hidden.
        /// </summary>
        public void ShowIcon()
        {
            sprite.DOFade(1f, 0.2f);
        }

        public GridSpot GetBattleSpot()
        {
            return SceneCombat.battle.grid.GetSpotAtPosition(gridPosition);
        }

        public static UIBattleSpot Create(Transform parentTransform, Vector3 worldOffset, Vector3Int gridPosition)
        {
            UIBattleSpot uiBattleSpot = GameSaveSystems.ResourceLoader.GetPrefabInstance<UIBattleSpot>(parentTransform, "Combat/UIBattleSpot");
            uiBattleSpot.Initialize(worldOffset, gridPosition);
            return uiBattleSpot;
        }
    }
}
