/*
 * Plain holder for a cell count and a cell size, with the size defaulting to zero.
 */
using UnityEngine;
public class TableViewConfig
{
    public int CellCount;
    public Vector2 CellSize = Vector2.zero;
}
