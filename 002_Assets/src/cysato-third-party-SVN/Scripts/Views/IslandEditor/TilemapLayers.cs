/*
 * Holds the tilemap layers and sets their rotated orientation at startup. It converts between
 * screen points, cells and positions on a chosen layer, and keeps the draw order of buildings.
 * When TilemapInterface.NeedSortBuilding is set, Update re-sorts every child of BuildingParent
 * with TilemapInterface.InsertionSort and then clears the flag.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public class TilemapLayers : MonoBehaviour
{
    public TilemapTouch Touch;
    public Transform trans;

    public Grid TileGrid;
    public RectTransform BuildingParent;
    public RectTransform HighlightParent;

    public TileManager Manager;

    public List<SpriteRenderer> Visons = new List<SpriteRenderer>();
    public List<Tilemap> Layers = new List<Tilemap>();

    private List<SortSize> _sortList = new List<SortSize>();
    void Awake()
    {
        trans.localScale = new Vector3(98.99495f, 55.15436f, 1f);

        // Each layer's transform is turned 45 degrees; layers from index 6 on use the same
        // orientation matrix as the first six, but without the half-cell translation.
        for (int i = 0; i < Layers.Count; i++)
        {
            //scale hi-fi mode tilemap orientation
            //tilemap 不能旋转。。。。需要重新计算偏移
            Layers[i].transform.localEulerAngles = new Vector3(0, 0, 45);
            if(i>=6)
            {
                Layers[i].orientationMatrix = Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, 315f)) * Matrix4x4.Scale(new Vector3(1.0103f, 1.8132f, 1));
            }
            else
            {
                Layers[i].orientationMatrix = Matrix4x4.Translate(new Vector3(.5f, .5f, 0f)) * Matrix4x4.Rotate(Quaternion.Euler(0f, 0f, 315f)) * Matrix4x4.Scale(new Vector3(1.0103f, 1.8132f, 1));
            }
        }

        TileGrid.cellSize = new Vector3(1f, 1f, 0f);
    }

    public Vector3Int GetPosByMousePosition(Vector2 mousePosition, int sortId)
    {
        var table = Layers[sortId];
        Vector2 localPoint;
        // The screen point becomes a local point of this RectTransform through the touch camera,
        // and that point is passed to the chosen layer's WorldToCell.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(), mousePosition, Touch.Camera, out localPoint);
        Vector3Int pos = table.WorldToCell(localPoint);
        return pos;
    }

    public Vector3 GetPosByTilePos(Vector3Int tilepos, int sortId)
    {
        var table = Layers[sortId];
        Vector3 localPos = table.CellToWorld(tilepos);
        localPos.z = 0;
        return localPos;
    }

    void Update()
    {
        if (TilemapInterface.I.NeedSortBuilding)
        {
            _sortList.Clear();
            //返回 child counts
            int childCount = BuildingParent.childCount;
            for (int i = 0; i < childCount; i++)
            {
                // Every child of BuildingParent is expected to carry a SortSize; X and Y take its
                // local position truncated toward zero, so 12.7 becomes 12.
                SortSize unit = BuildingParent.GetChild(i).GetComponent<SortSize>();
                unit.X = (int)(unit.transform.localPosition).x;
                unit.Y = (int)(unit.transform.localPosition).y;
                _sortList.Add(unit);
            }
            _sortList = TilemapInterface.I.InsertionSort(_sortList);
            Vector3 newPos = Vector3.zero;
            for (int i = 0; i < _sortList.Count; i++)
            {
                newPos = _sortList[i].transform.localPosition;
                // z drops by one per sorted position, and moving each entry to last sibling in
                // turn leaves the hierarchy in sorted order as well.
                newPos.z = -i;
                _sortList[i].transform.localPosition = newPos;
                _sortList[i].transform.SetAsLastSibling();
                BuildingUnit unit = _sortList[i].GetComponent<BuildingUnit>();
                if (unit != null)
                {
                    // Once reordered, each building's touch area is realigned with the touch
                    // camera.
                    unit.MoveTouchRectToCamera(TilemapInterface.I.TilemapTouch.Camera.transform);
                }
            }
            TilemapInterface.I.NeedSortBuilding = false;
        }
    }
}
