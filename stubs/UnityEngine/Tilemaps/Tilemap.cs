// Stand-in for UnityEngine.Tilemaps (Tilemap, TileBase, Tile): the tiles set on a map are kept by cell;
// cells map to the map's local space by cellSize (a rectangular grid).
using System.Collections.Generic;

namespace UnityEngine.Tilemaps
{
    public abstract class TileBase : ScriptableObject { }

    public class Tile : TileBase
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
        public Matrix4x4 transform { get; set; } = Matrix4x4.identity;
        public GameObject gameObject { get; set; }
    }

    public class Tilemap : Behaviour
    {
        private readonly Dictionary<Vector3Int, TileBase> _tiles = new Dictionary<Vector3Int, TileBase>();

        /// <summary>
        /// Settable on the map in this stub; Unity's Tilemap takes cellSize, cellGap and the layout
        /// from its parent Grid.
        /// </summary>
        public Vector3 cellSize { get; set; } = new Vector3(1f, 1f, 0f);
        public Vector3 cellGap { get; set; }
        public Matrix4x4 orientationMatrix { get; set; } = Matrix4x4.identity;
        public Vector3 tileAnchor { get; set; } = new Vector3(0.5f, 0.5f, 0f);
        public Color color { get; set; } = Color.white;
        public int tileCount { get { return _tiles.Count; } }

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) _tiles.Remove(position); else _tiles[position] = tile;
        }

        public TileBase GetTile(Vector3Int position) { return _tiles.TryGetValue(position, out TileBase t) ? t : null; }
        public T GetTile<T>(Vector3Int position) where T : TileBase { return GetTile(position) as T; }
        public bool HasTile(Vector3Int position) { return _tiles.ContainsKey(position); }
        public void ClearAllTiles() { _tiles.Clear(); }
        /// <summary>
        /// These three do nothing here; Unity redraws the tiles and shrinks the bounds to the used
        /// cells.
        /// </summary>
        public void RefreshAllTiles() { }
        public void RefreshTile(Vector3Int position) { }
        public void CompressBounds() { }

        public Vector3 CellToLocal(Vector3Int cell)
        {
            return new Vector3(cell.x * (cellSize.x + cellGap.x), cell.y * (cellSize.y + cellGap.y), cell.z * cellSize.z);
        }

        public Vector3Int LocalToCell(Vector3 local)
        {
            float sx = cellSize.x + cellGap.x, sy = cellSize.y + cellGap.y;
            return new Vector3Int(Mathf.FloorToInt(local.x / sx), Mathf.FloorToInt(local.y / sy), cellSize.z == 0f ? 0 : Mathf.FloorToInt(local.z / cellSize.z));
        }

        public Vector3 CellToWorld(Vector3Int cell) { return transform.TransformPoint(CellToLocal(cell)); }
        public Vector3Int WorldToCell(Vector3 world) { return LocalToCell(transform.InverseTransformPoint(world)); }
        public Vector3 GetCellCenterLocal(Vector3Int cell) { return CellToLocal(cell) + Vector3.Scale(cellSize, tileAnchor); }
        public Vector3 GetCellCenterWorld(Vector3Int cell) { return transform.TransformPoint(GetCellCenterLocal(cell)); }
    }
}
