/*
 * Fills the island design panel with the building configs offered on the current page and splits
 * them into pages of cells. It also switches between the picking page and the draw menu while
 * TilemapInterface drives the drawing itself. UpdatePage rebuilds and sorts the list whenever the
 * page changes, and OnPageChanged reads from that list, so it depends on UpdatePage having run. OK
 * sends every tile in TileManager.Changes to TownRequest.Design, and No reverts the drawing before
 * leaving draw mode.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class TilemapDesignMenus : ViewController
{
    public TilemapDesignPage CurrentPage;

    public GameObject DrawMenus;
    public GameObject DesignPage;

    public BuildingConfig Painter;

    public VELDEBEXText DrawName;

    public PageViewController Page;

    private List<BuildingConfig> _tileList = new List<BuildingConfig>();

    private void Start()
    {
        UpdatePage();
    }

    public void Show(TilemapDesignPage page)
    {
        CurrentPage = page;
        UpdatePage();
    }

    /// <summary>
    /// None hides the panel and returns before sorting and paging; any other unlisted page leaves
    /// the list empty, which gives one blank page.
    /// </summary>
    public void UpdatePage()
    {
        _tileList.Clear();
        switch (CurrentPage)
        {
            case TilemapDesignPage.None:
                gameObject.SetActiveEx(false);
                return;

            case TilemapDesignPage.Floor:
                gameObject.SetActiveEx(true);
                DesignPage.SetActiveEx(true);
                _tileList.Add(ConfigModel<BuildingConfig>.Get(100004));//格子类型的按钮 特殊加入bts list
                // The fixed first entry is skipped in this scan, so it appears only once.
                foreach (var item in ConfigModel<BuildingConfig>.Datas)
                {
                    if (item.Value.BuildType == BuildingType.Floor && item.Value.build_id!= 100004)
                    {
                        _tileList.Add(item.Value);
                    }
                }
                break;

            case TilemapDesignPage.Road:
                gameObject.SetActiveEx(true);
                DesignPage.SetActiveEx(true);
                _tileList.Add(ConfigModel<BuildingConfig>.Get(100005));//格子类型的按钮 特殊加入bts list
                foreach (var item in ConfigModel<BuildingConfig>.Datas)
                {
                    // The road page offers both road and wall configs.
                    if (item.Value.BuildType == BuildingType.Wall || item.Value.BuildType == BuildingType.Road)
                    {
                        if (item.Value.build_id != 100005)
                        {
                            _tileList.Add(item.Value);
                        }
                    }
                }
                break;

            case TilemapDesignPage.Decorative:
                gameObject.SetActiveEx(true);
                DesignPage.SetActiveEx(true);

                foreach (var item in ConfigModel<BuildingConfig>.Datas)
                {
                    // Only decorations the player holds at least one of are offered.
                    if (item.Value.BuildType == BuildingType.Decoration && ItemModel.GetCount(item.Value.item_id) > 0)
                    {
                        _tileList.Add(item.Value);
                    }
                }
                break;

            default:
                break;
        }
        //排序
        _tileList.Sort((BuildingConfig a, BuildingConfig b) =>
        {
            //格子 优先
            bool aGrid = a.build_id == 100004 || a.build_id == 100005;
            bool bGrid = b.build_id == 100004 || b.build_id == 100005;
            if (aGrid != bGrid)
            {
                return aGrid ? -1 : 1;
            }
            //先显示持有道具 再显示未持有道具
            if (ItemModel.GetCount(a.item_id) > 0 && ItemModel.GetCount(b.item_id) == 0)
            {
                return -1;
            }
            if (ItemModel.GetCount(b.item_id) > 0 && ItemModel.GetCount(a.item_id) == 0)
            {
                return 1;
            }
            //再按图集顺序排
            return a.build_id - b.build_id;
        });
        //重置page数量
        if (_tileList.Count == 0)
        {
            Page.PageCount = 1;
        }
        else
        {
            // Five entries per page, rounded up: 12 entries give 3 pages, and an empty list still
            // gets one page.
            Page.PageCount = Mathf.CeilToInt(_tileList.Count / 5f);
        }
        // Every rebuild returns to the picking view with the draw menu hidden.
        DrawMenus.SetActiveEx(false);
        Page.Reload();
    }

    /// <summary>
    /// Reads TilemapInterface.I.Painter, so OnDesignDrawStarted must have set it first. For a
    /// building config the panel hides itself, and TilemapInterface spawns the unit in move mode
    /// instead of painting tiles.
    /// </summary>
    public void OnDrawBegan()
    {
        DesignPage.SetActiveEx(false);
        DrawName.text = TilemapInterface.I.Painter.build_name;
        DrawMenus.SetActiveEx(true);
        if (TilemapInterface.I.Painter.IsBuilding)
        {
            gameObject.SetActiveEx(false);
            TilemapInterface.I.OnDrawBuild();
        }
    }

    public void OnDrawEnded()
    {
        DesignPage.SetActiveEx(true);
        DrawMenus.SetActiveEx(false);
    }

    /// <summary>
    /// The cell index selects a slice of Btns.Count entries: with 5 buttons, index 2 shows entries
    /// 10 to 14, and slots past the end of the list get null.
    /// </summary>
    public void OnPageChanged(PageViewCell cell, int index)
    {
        var c = cell as TownDesignCell;
        for (int i = 0; i < c.Btns.Count; i++)
        {
            int sid = index * c.Btns.Count + i;
            if (sid < _tileList.Count)
            {
                c.SetConfig(i, _tileList[sid]);
            }
            else
            {
                c.SetConfig(i, null);
            }
        }
    }

    public override void OnCloseClick()
    {
        TilemapInterface.I.OnDesignMenusClose();
    }

    public void OnOkClick()
    {
        // Each key in TileManager.Changes is turned back into its tile, and the whole batch goes
        // to TownRequest.Design in one call.
        List<TileGroup> reqs = new List<TileGroup>();
        foreach (var item in TilemapInterface.I.TileManager.Changes)
        {
            reqs.Add(TilemapInterface.I.TileManager.Get(item));
        }
        TownRequest.Design(reqs);
    }

    public void OnNoClick()
    {
        // ResetDraw must run first: it reads Painter and reverts the tiles, while
        // OnDesignDrawEnded then nulls Painter and clears Changes.
        TilemapInterface.I.ResetDraw();
        TilemapInterface.I.OnDesignDrawEnded();
    }

    public void OnHideClick()
    {
    }
}
