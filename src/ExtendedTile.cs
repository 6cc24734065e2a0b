/*
 * Tile that carries a game Location and tints itself from that location's state each time the
 * tilemap asks for tile data. Clone is the only place the location gets set, so tiles must be made
 * through Clone before they are drawn. GetTileData puts exploration or town-visit progress into
 * the red channel and fog of war into the green channel.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Linq;

namespace Archmage
{
    [CreateAssetMenu(menuName = "Scriptable Object/Extended Tile")]
    public class ExtendedTile : Tile
    {
        private Location location;

        public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
        {
            base.GetTileData(position, tilemap, ref tileData);
            float r = 1.0f;

            // The red channel encodes progress. Explorable locations use their normalized explored
            // amount. A town, or a location with a town child, uses 1 if visited and 0 if not.
            // Every other location keeps 1.
            if (location.CanExplore)
            {
                r = location.ExploredAmountNormalized;
            }
            else if (location.isTown || location.childLocations.Any(x => x.isTown))
            {
                // The "as Town" cast gives null when the flagged location is not actually a Town,
                // and in that case red becomes 0, the same as an unvisited town.
                Town town = location.isTown ? location as Town : location.childLocations.First(x => x.isTown) as Town;
                r = (town != null && town.visited) ? 1 : 0;
            }

            // This writes to the tile's own color as well as tileData, so the last location state
            // computed stays stored on the instance. For example, a fogged town that has not been
            // visited gets the color (0, 0.7, 1, 1).
            base.color = new Color(r, IsUnderFogOfWar() ? .7f : 1.0f, 1f, 1);
            tileData.color = base.color;
        }

        /// <summary>
        /// Checked in order: a location inside an active targeting range is never fogged, then the
        /// global SeeAllMap setting lifts fog everywhere, then the player's own visibility is
        /// checked. A location is fogged only if none of these apply.
        /// </summary>
        private bool IsUnderFogOfWar()
        {
            if (HUDController.Instance.hexMapUI.mapTargeting.IsActive() && HUDController.Instance.hexMapUI.mapTargeting.IsInRange(location)) return false;
            if (Constants.SeeAllMap) return false;
            if (location.visibleToPlayer) return false;

            return true;
        }

        /// <summary>
        /// Builds a new ScriptableObject instance that copies the source tile's rendering and
        /// collider settings and binds it to one location. A null tile gives null, not an empty
        /// tile.
        /// </summary>
        public static ExtendedTile Clone(Tile tile, Location location)
        {
            if (tile == null)
            {
                return null;
            }

            ExtendedTile instance = ExtendedTile.CreateInstance<ExtendedTile>();

            instance.sprite = tile.sprite;
            instance.color = tile.color;
            instance.transform = tile.transform;
            instance.flags = tile.flags;
            instance.gameObject = tile.gameObject;
            instance.colliderType = tile.colliderType;
            instance.location = location;
            return instance;

        }
    }
}
