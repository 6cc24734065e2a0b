/*
 * A battlefield grid cell that takes its coordinates from its GameObject name and shows hover
 * highlighting. Ground cells tint their mesh material, while air cells show a child sprite.
 * Disable hides both again.
 */
using Archmage;
using Defiance;
using TMPro;
using UnityEngine;


namespace Archmage
{
    public class BattlefieldController : MonoBehaviour
    {
        public Vector3 CellLocation { get; private set; }
        private MeshRenderer meshRenderer;
        private SpriteRenderer spriteRenderer;
        public bool onGroundLevel = true;

        public void Initialize()
        {
            // (2, 3) Ground
            int x = utility.ParseIntSafely(gameObject.name.Substring(1, 1));
            // Reads one character each at indexes 1 and 4, so "(2, 3) Ground" gives x=2 and y=3;
            // only single-digit coordinates parse.
            int y = utility.ParseIntSafely(gameObject.name.Substring(4, 1));

            // z is 0 on the ground and 1 in the air, and the name is rewritten in the same format
            // it was parsed from.
            CellLocation = new Vector3(x, y, onGroundLevel ? 0 : 1);
            this.name = $"({CellLocation.x}, {CellLocation.y}) {(onGroundLevel ? "Ground" : "Air")}";
        }

        public void Awake()
        {
            meshRenderer = GetComponent<MeshRenderer>();
            spriteRenderer = GetComponent<SpriteRenderer>();
            // Cells start unhighlighted until HoverOverEffect is called.
            meshRenderer.enabled = false;
        }

        public void HoverOverEffect(Color selectionColor)
        {
            meshRenderer.enabled = true;

            if (onGroundLevel)
            {
                // Reading .material gives this renderer its own material instance, so the tint
                // affects only this cell.
                meshRenderer.material.SetColor("_TintColor", selectionColor);
            }
            else
            {
                GetComponentInChildren<SpriteRenderer>().enabled = true;
            }
        }

        public void Disable()
        {
            meshRenderer.enabled = false;
            if (!onGroundLevel)
            {
                GetComponentInChildren<SpriteRenderer>().enabled = false; 
            }
        }
    }
}
