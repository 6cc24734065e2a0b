using Archmage;
using TMPro;
using UnityEngine;
using DG.Tweening;
using Defiance;

namespace Archmage
{
    public class LocationSprite : MonoBehaviour
    {
        public int id = 0;
        public bool alwaysShow = false;
        public Building building;
        public bool clickable = true;
        /// <summary>
        /// Stays null until AddPolygonCollider runs, and Highlight and HighlightOff depend on it.
        /// </summary>
        private _2dxFX_EdgeColor edge;
        public static readonly Color highlightColor = new Color32(12, 162, 184, 255);

        /// <summary>
        /// Adds a single polygon async collider. Are bad but we're stuck on 2d.
        /// </summary>
        public void AddPolygonCollider()
        {
            // Destroy existing polygon collider (if there is one)
            PolygonCollider2D existingCollider = gameObject.GetComponent<PolygonCollider2D>();
            // The old collider is removed first so the sprite never carries two, and the new one
            // takes the shape of the current sprite.
            if (existingCollider != null)
                Destroy(existingCollider);

            // Add polygon collider
            gameObject.AddComponent<PolygonCollider2D>();

            edge = gameObject.GetComponent<_2dxFX_EdgeColor>();
            if (edge == null)
                edge = gameObject.AddComponent<_2dxFX_EdgeColor>();

            // Starts unhighlighted with a clear edge color.
            HighlightOff();
        }


        /// <summary>
        /// Sets the image of the location sprite.
        /// Also makes the gameObject name accurate for debugging purposes.
        /// </summary>
        /// <param name="path"></param>
        public void SetImage(string path, Building _building = null)
        {
            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

            spriteRenderer.sprite = SpriteCache.GetImage(path);

            building = _building;
            // Without a building, the sprite cannot be clicked or hovered.
            clickable = building != null && building.canVisit;

            if (building != null)
            {
                gameObject.name = $"{building.name} - {building.buildingSize}";
            }
        }

        private void OnMouseEnter()
        {
            // Enter only fires once, so the hover state is checked again every frame in
            // OnMouseOver.
            if (!IsHoverable())
                return;

            Highlight();

            if (building != null)
            {
                Messenger<ToolTipData>.Broadcast(Events.ShowTooltip, new ToolTipData(building.GetToolTip()));
            }
        }

        private void OnMouseOver()
        {
            // Drops the highlight and tooltip as soon as conditions change mid-hover, such as the
            // pointer moving onto UI or the scene changing.
            if (!IsHoverable())
            {
                HighlightOff();
                Messenger.Broadcast(Events.HideTooltip);
            }
        }

        private bool IsHoverable()
        {
            //Override things if the mouse is over a UI element.
            if (Archmage.UI.UnityExtensions.IsPointerOverUIElement())
                return false;

            if (!clickable)
                return false;

            //Safety check. If the game isn't showing something that SHOULD be shown, let's just do what the game is already doing.
            if (Game.Instance == null)
                return false;

            // Buildings react only inside a town scene while the player is located in a Town.
            if (Game.Instance.sceneSetup != SceneSetup.InsideTown)
                return false;

            if (!(Game.Instance.player.currentLocation is Town))
                return false;

            return true;
        }

        private void OnMouseExit()
        {
            // Non-clickable sprites never highlight, so there is nothing to undo.
            if (!clickable)
                return;

            UnHover();
        }

        private void UnHover()
        {
            HighlightOff();

            Messenger.Broadcast(Events.HideTooltip);
        }

        private void Highlight()
        {
            edge._Color = LocationSprite.highlightColor;
        }

        private void HighlightOff()
        {
            edge._Color = Color.clear;
        }

        public void OnMouseUp()
        {
            if (!IsHoverable())
                return;

            UnHover();

            // The building is non-null here because IsHoverable requires clickable, which is only
            // true when a building is set.
            if(building.IsOpen())
                Game.Instance.TravelTo(building, false, true);
        }
    }
}
