// Stand-in for UnityEngine.Grid: the tile grid's cell size, kept for the tilemaps laid on it.
namespace UnityEngine
{
    /// <summary>
    /// Only cellSize is kept; Unity's Grid also has cellGap, cellLayout and cell-to-world
    /// conversions.
    /// </summary>
    public class Grid : Behaviour
    {
        public Vector3 cellSize { get; set; } = Vector3.one;
    }
}
