/*
 * The tile map view. In Awake it registers itself as Tile.UI.TileMap and slides up from 375 units
 * below its placed position over 0.3 seconds. It also maps screen points into its own rect and
 * sorts SortSize components by draw order. It shows one marker image per town level reached.
 */
using System.Collections.Generic;
using UnityEngine;
using AVG;
using UnityEngine.UI;

public class TileView : ViewController
{
    public Transform[] Parents = new Transform[0];
    public Transform BuildParent;
    public TileHighlight TileHighlight;
    public RectTransform RectTrans;
    public BuildMenus BuildMenu;
    public UIImage[] TownLvUps = new UIImage[0];

    List<SortSize> _sortList = new List<SortSize>();

    [HideInInspector]
    public BuildingUnit MovingBuilding;

    protected override void Awake()
    {
        base.Awake();
        Tile.UI.TileMap = this;
        {
            Vector3 recordpos = this.transform.localPosition;
            this.transform.localPosition = recordpos - new Vector3(0, 375f);
            ActMoveTo move = new ActMoveTo();
            move.end = recordpos;
            move.time = 0.3f;
            move.run(gameObject);
        }
    }


    void Start()
    {
        
    }


    /// <summary>
    /// 屏幕坐标在地块界面里的位置
    /// </summary>
    public Vector2 PosAtTouch(Vector2 screenPos)
    {
        Vector2 pos;
        // The returned point is in RectTrans's local space, as seen through worldCamera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(RectTrans, screenPos, worldCamera, out pos);
        return pos;
    }

    //目前只需要按前后关系排序就行
    public static List<SortSize> InsertionSort(List<SortSize> list)
    {
        // Sorts in place and returns the same list. Each element is shifted left past every
        // earlier entry whose Before(x) is negative, and stops at the first that is not, so ties
        // keep their order.
        for(int n = 1; n < list.Count; n++)
        {
            SortSize x = list[n];
            int i = n - 1;
            bool loopCondition = false;
            do
            {
                if (list[i].Before(x) < 0)
                {
                    list[i + 1] = list[i];
                    i = i - 1;
                    // Falling below index 0 ends the scan, so x is placed at the front.
                    if (i < 0)
                    {
                        loopCondition = true;
                    }
                }
                else
                {
                    loopCondition = true;
                }
            } while (!loopCondition);
            list[i + 1] = x;
        }
        return list;
    }

    public void __Town_AffirmLvTown()
    {
        // Markers are only updated when the town level is at most the marker count plus one.
        // Marker i shows when i + 1 is below the level, so level 3 shows markers 0 and 1.
        if(TownModel.User.level <= TownLvUps.Length + 1)
        {
            for (int i = 0; i < TownLvUps.Length; ++i)
            {
                if (i + 1 < TownModel.User.level)
                    TownLvUps[i].gameObject.SetActiveEx(true);
                else
                    TownLvUps[i].gameObject.SetActiveEx(false);
            }
        }
    }
}
