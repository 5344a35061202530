/*
 * Dialog that shows one building's details from a BuildingModel and a BuildingConfig. Either
 * SetModel overload stores them and calls SetBuildingInfo, which fills the shared texts and icon
 * and picks a page by build type: Resource buildings get a product grid, Addition buildings the
 * level-up effect text, and all others a short description layout. The product grid reads _rewards
 * through the table view data source, and ShowProdutionsPage fills that list by scanning the
 * building's level configs and keeping the first entry for each item id. Opening plays a small
 * scale bounce.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 建筑产出物品包装类
/// </summary>
public class BuildProduct
{
    //建筑id
    public string buildId;
    //建筑配置
    public BuildingLvupConfig build;
    //道具配置
    public ItemConfig item;
    //建筑类型
    public int buildType;
    //建筑等级
    public int buildLevel;
    /// <summary>
    /// Quantity taken from the reward entry that first supplied this item.
    /// </summary>
    public int num;

}


public class BuildingInfoView : ViewController, ITableViewDataSource
{
    public UIText BuildName;//名字
    //建筑图标
    public UIImage BuildIcon;
    //建筑类型图标
    public UIImage TypeIcon;
    //建筑类型文本
    public UIText TypeTip;
    //占地面积
    public UIText SquareText;
    //简介
    public UIText Remark;
    //动画区域
    public RectTransform AniTrans;

    //页码显示
    public GameObject PageTipGo;
    public UIText PageTipText;
    //加成内容
    public GameObject AdditionPage;
    public UIText AdditionPrefab;
    //产出物品
    public GameObject ProductPage;
    public TableViewController ProductGrid;

    //bg
    public RectTransform BgTrans;
    //放置时不可拆除
    public UIText UnloadText;
    public UIText LevelText;


    //管理建筑原型
    private BuildingModel mBuildingModel;
    //显示建筑配置
    private BuildingConfig mBuildingConfig;
    /// <summary>
    /// Rows that back the product grid, copied from _productsDic once every level has been scanned.
    /// </summary>
    private List<BuildProduct> _rewards = new List<BuildProduct>();
    /// <summary>
    /// Maps item id to product; the key check keeps only the first entry for each id, so lower
    /// levels win.
    /// </summary>
    private Dictionary<int, BuildProduct> _productsDic = new Dictionary<int, BuildProduct>();
    /// <summary>
    /// Shown in the dialog queue with no auxiliary view.
    /// </summary>
    public override ViewQueue MyViewQueue
    {
        get
        {
            return ViewQueue.DialogView;
        }
    }

    public override AidViewType MyAidType
    {
        get
        {
            return AidViewType.None;
        }
    }

    /// <summary>
    /// 查看已有建筑详情
    /// </summary>
    /// <param name="model"></param>
    public void SetModel(BuildingModel model)
    {
        // Existing building: the config comes from the model itself.
        mBuildingModel = model;
        mBuildingConfig = model.Config;
        SetBuildingInfo();
    }

    /// <summary>
    /// 查看未有建筑详情
    /// </summary>
    public void SetModel(BuildingModel model, BuildingConfig config)
    {
        // Unbuilt building: the config is passed separately; if model is null, the level shows 0
        // and the product and addition pages stay hidden.
        mBuildingModel = model;
        mBuildingConfig = config;
        SetBuildingInfo();
    }

    protected void SetBuildingInfo()
    {
        switch (mBuildingConfig.BuildType)
        {
            case BuildingType.Resource:
                {
                    ShowProdutionsPage();
                    PageTipText.text = string.Format("{0}  {1}", mBuildingConfig.GetTypeTitle(), mBuildingConfig.GetProductTypeText());
                    LevelText.text = string.Format("{0}{1}", TextConfig.Tr(10000005), mBuildingModel == null ? 0 : mBuildingModel.level);
                    break;
                }
            case BuildingType.Addition:
                {
                    ShowAdditionsPage();
                    PageTipText.text = mBuildingConfig.GetTypeTitle();
                    LevelText.text = string.Format("{0}{1}", TextConfig.Tr(10000005), mBuildingModel == null ? 0 : mBuildingModel.level);
                    break;
                }
            default:
                {
                    ShowDescription();
                    PageTipText.text = mBuildingConfig.GetProductTypeText();
                    LevelText.text = string.Empty;
                    break;
                }
        }
        // Fields shared by every build type are filled after the page is chosen.
        BuildName.text = mBuildingConfig.build_name;
        SquareText.text = mBuildingConfig.GetSpaceStr();
        TypeTip.text = mBuildingConfig.GetTypeStr();
        Remark.text = mBuildingConfig.build_des;
        BuildIcon.spriteInfo = mBuildingConfig.GetIcon();
        // Native size is applied after the sprite is assigned so the icon takes the new sprite's
        // dimensions.
        BuildIcon.SetNativeSize();
        UnloadText.text = mBuildingConfig.GetDestoryType();

    }

    private void ShowDescription()
    {
        // Description-only layout: the animated area drops 144 units and the background height is
        // set to 400.
        AniTrans.anchoredPosition = Vector2.down * 144f;
        var size = BgTrans.sizeDelta;
        size.y = 400f;
        BgTrans.sizeDelta = size;

    }

    private void ShowAdditionsPage()
    {
        if (mBuildingModel == null)
            return;
        PageTipGo.SetActiveEx(true);
        AdditionPage.SetActiveEx(true);
        // A missing level-up config blanks the effect text rather than leaving old text in place.
        if (mBuildingModel.LevelUpConfig == null)
        {
            AdditionPrefab.text = string.Empty;
            return;
        }
        AdditionPrefab.text = mBuildingModel.LevelUpConfig.GetBuildEffectText('\n');
    }

    private void ShowProdutionsPage()
    {
        if (mBuildingModel == null)
            return;
        PageTipGo.SetActiveEx(true);
        ProductPage.SetActiveEx(true);

        // Levels run from the current one to buildlv_max inclusive, so level 2 of max 4 scans 2, 3
        // and 4; each product is given the building's current level, not the level of the loop.
        for (int level = mBuildingModel.level, tolevel = mBuildingModel.Config.buildlv_max; level <= tolevel; level++)
        {
            AddToRewardList(BuildingLvupConfig.GetBuildingLvup(mBuildingModel.config_id, level), mBuildingModel.level);
        }
        // Products are copied into the list the grid reads only after all levels are merged, and
        // Reload then rebuilds the cells.
        foreach (var kv in _productsDic)
        {
            _rewards.Add(kv.Value);
        }
        ProductGrid.Reload();
    }

    /// <summary>
    /// 避免重复
    /// </summary>
    /// <param name="levelConfig"></param>
    /// <param name="level"></param>
    private void AddToRewardList(BuildingLvupConfig levelConfig, int level)
    {
        if (mBuildingModel == null)
            return;

        if (levelConfig == null)
            return;

        var rewards = levelConfig.Resource;
        if (rewards == null)
            return;

        foreach (var item in rewards)
        {
            // Entries of item type are expanded: the item's own Reward list is added in its place,
            // each entry keyed by the rewarded item's id.
            if (item.type == CRUnit.Type.item)
            {
                var cc = item.GetItemConfig();
                foreach (var v in cc.Reward)
                {
                    if (_productsDic.ContainsKey(v.GetItemId()) == false)
                    {
                        BuildProduct product = new BuildProduct();
                        product.build = levelConfig;
                        product.buildType = mBuildingModel.Config.build_type;
                        product.buildLevel = level;
                        product.item = v.GetItemConfig();
                        product.num = v.num;
                        _productsDic[v.GetItemId()] = product;
                    }
                }
            }
            else if (_productsDic.ContainsKey(item.GetItemId()) == false)
            {
                // Any other entry type is added as it is, keyed by its own item id, unless that id
                // is already present.
                var cc = item.GetItemConfig();
                BuildProduct product = new BuildProduct();
                product.build = levelConfig;
                product.buildType = mBuildingModel.Config.build_type;
                product.buildLevel = level;
                product.item = cc;
                product.num = item.num;
                _productsDic[item.GetItemId()] = product;

            }

        }
    }


    public void OnViewOpenBegan()
    {
        // Grows to 1.1 times over 0.1 s, then the completion callback tweens back to full size
        // over 0.08 s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
    }

    public void OnViewOpenEnded()
    {
    }

    public void OnViewCloseBegan()
    {
    }

    public void OnViewCloseEnded()
    {
    }

    #region ITableViewDataSource实现

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every cell uses the fixed ProductIcon size.
        return ProductIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _rewards.Count;
    }

    /// <summary>
    /// Cells are expected to be ProductIcon, and cell.Index selects the matching product row.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as ProductIcon).SetProduct(_rewards[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }
    #endregion


}
