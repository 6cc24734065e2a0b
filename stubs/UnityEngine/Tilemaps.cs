// Stand-in for the Unity engine: GridLayout and the tilemap module (UnityEngine.Tilemaps). Tiles are kept per cell;
// cell and world positions convert on a plain rectangular grid; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GridLayout : Behaviour
	{
		/// <summary>
		/// A Tilemap here keeps its own cellSize, starting at one; in Unity a Tilemap takes its
		/// cell size from the parent Grid.
		/// </summary>
		public Vector3 cellSize { get; set; } = Vector3.one;

		public Vector3 CellToWorld(Vector3Int cellPosition) =>
			transform.TransformPoint(new Vector3(cellPosition.x * cellSize.x, cellPosition.y * cellSize.y, cellPosition.z * cellSize.z));

		public Vector3Int WorldToCell(Vector3 worldPosition)
		{
			Vector3 local = transform.InverseTransformPoint(worldPosition);
			return new Vector3Int(Mathf.FloorToInt(local.x / cellSize.x), Mathf.FloorToInt(local.y / cellSize.y), 0);
		}
	}
}

namespace UnityEngine.Tilemaps
{
	[Flags]
	public enum TileFlags { None = 0, LockColor = 1, LockTransform = 2, LockAll = 3 }

	public interface ITilemap { }

	public struct TileData
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; }
		public Matrix4x4 transform { get; set; }
		public GameObject gameObject { get; set; }
		public TileFlags flags { get; set; }
		public Tile.ColliderType colliderType { get; set; }
	}

	public abstract class TileBase : ScriptableObject
	{
		public virtual void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData) { }
	}

	public class Tile : TileBase
	{
		public enum ColliderType { None = 0, Sprite = 1, Grid = 2 }

		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Matrix4x4 transform { get; set; } = Matrix4x4.identity;
		public GameObject gameObject { get; set; }
		public TileFlags flags { get; set; } = TileFlags.LockColor;
		public ColliderType colliderType { get; set; } = ColliderType.Sprite;

		public override void GetTileData(Vector3Int position, ITilemap tilemap, ref TileData tileData)
		{
			tileData.sprite = sprite;
			tileData.color = color;
			tileData.transform = transform;
			tileData.gameObject = gameObject;
			tileData.flags = flags;
			tileData.colliderType = colliderType;
		}
	}

	public sealed class Tilemap : GridLayout, ITilemap
	{
		private readonly Dictionary<Vector3Int, TileBase> tiles = new();

		public void SetTile(Vector3Int position, TileBase tile)
		{
			if (tile == null) tiles.Remove(position);
			else tiles[position] = tile;
		}

		public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase tile) ? tile : null;

		public void ClearAllTiles() => tiles.Clear();
	}
}
