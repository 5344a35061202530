/*
 * Creates and tracks highlight objects on tile coordinates. Each is cloned from Template under
 * this transform and stored in a nested dictionary keyed by x, then y. A road highlight marks one
 * tile and moves JianTou onto it. A floor highlight covers a w by h rectangle, and each of its
 * objects is lifted by one box height. Coordinates that already have an entry keep their object,
 * so repeated calls don't stack clones. Clear removes one tile; ClearAll destroys every object and
 * hides JianTou.
 */
using System.Collections.Generic;
using UnityEngine;

public class TileHighlight : MonoBehaviour
{
    public GameObject JianTou;
    public GameObject Template;
    Dictionary<int, Dictionary<int, GameObject>> _highlights = new Dictionary<int, Dictionary<int, GameObject>>();
    Color _enabledColor = new Color(0f, 1f, 0f, 0.2f);
    Color _disabledColor = new Color(1f, 0f, 1f, 0.2f);

    private void Start()
    {
        JianTou.SetActiveEx(false);
    }

    public void ClearAll()
    {
        foreach (var kv in _highlights)
        {
            foreach (var kg in kv.Value)
            {
                Destroy(kg.Value);
            }
        }

        _highlights.Clear();

        JianTou.SetActiveEx(false);
    }

    public void Clear(int x, int y)
    {
        if (!_highlights.ContainsKey(x)) return;
        if (!_highlights[x].ContainsKey(y)) return;

        GameObject tile = _highlights[x][y];
        Destroy(tile);
        // The inner dictionary for x is kept even after its last entry is removed.
        _highlights[x].Remove(y);
    }

    public void SetRoadHighlight(int x, int y)
    {
        if (!_highlights.ContainsKey(x))
        {
            _highlights[x] = new Dictionary<int, GameObject>();
        }

        // A tile that already has an entry, for example from SetFloorHighlight, keeps its object
        // and offset; only JianTou moves.
        if (!_highlights[x].ContainsKey(y))
        {
            var tile = GameObject.Instantiate(Template, this.transform);
            UpdatePosition(tile, x, y, false);
            _highlights[x][y] = tile;
        }

        JianTou.SetActiveEx(true);
        JianTou.transform.position = _highlights[x][y].transform.position;
    }

    public void SetFloorHighlight(int x, int y, int w, int h)
    {
        // Covers x to x+w-1 and y to y+h-1, so x=2, y=3, w=2, h=1 marks (2,3) and (3,3). A zero or
        // negative size adds nothing.
        for (int i = x; i < x + w; i++)
        {
            for (int j = y; j < y + h; j++)
            {
                if (!_highlights.ContainsKey(i))
                {
                    _highlights[i] = new Dictionary<int, GameObject>();
                }

                if (!_highlights[i].ContainsKey(j))
                {
                    var tile = GameObject.Instantiate(Template, this.transform);
                    UpdatePosition(tile, i, j, true);
                    _highlights[i][j] = tile;
                }
            }
        }
    }

    void UpdatePosition(GameObject obj, int x, int y, bool offset)
    {
        // When offset is true the object is raised by TilePosition.BoxHeight; road highlights pass
        // false.
        obj.GetComponent<RectTransform>().anchoredPosition = TilePosition.TilePosToPosition(x, y) + new Vector2(0F, offset ? TilePosition.BoxHeight : 0);
    }
}
