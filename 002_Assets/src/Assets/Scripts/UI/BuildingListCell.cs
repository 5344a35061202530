/*
 * Fills one row of a building list from a BuildingCellData, showing icon, name, built count
 * against the cap, footprint, first-level build time and up to three cost entries. It shows either
 * the enter button or a text giving the reason it is disabled, judged by item stock, the cap and
 * the build cost. Both click handlers read the data stored by SetData, so SetData must run first.
 */
using UnityEngine;
using UnityEngine.UI;

public class BuildingListCell : TableViewCell
{
    public UIImage Icon;
    public UIText Name;
    public UIText Count;
    public UIText Space;
    public UIText BuildingTime;
    public VELDEBEXButton BtnEnter;
    public UIText DisableText;
    /// <summary>
    /// SetData indexes these from 0 to 2, so each array needs at least three entries, paired by
    /// index.
    /// </summary>
    public UIImage[] CostIcons = new UIImage[0];
    public UIText[] CostValues = new UIText[0];

    private BuildingCellData _data;

    public void SetData(BuildingCellData data)
    {
        _data = data;
        Icon.spriteInfo = data.Config.GetIcon();
        Icon.SetNativeSize();
        Name.text = data.Config.build_name;
        // A build_max of -1 means no cap, so a count of 2 shows as "2/∞".
        if (data.Config.build_max == -1)
        {
            Count.text = TextConfig.Tr(10300006) + data.Count.ToString() + "/" + "∞";
        }
        else
        {
            Count.text = TextConfig.Tr(10300006) + data.Count.ToString() + "/" + data.Config.build_max;
        }
        Space.text = TextConfig.Tr(10300007, data.Config.Space[0], data.Config.Space[1]);
        // Level 0 supplies the build time and the costs; when it is null, the fallback time text
        // shows and all cost slots are hidden.
        var lvuoConfig = data.Config.GetLvup(0);
        var str = TextConfig.Tr(10300008);
        if (lvuoConfig == null)
            str += TextConfig.Tr(10300002);
        else
            str += GameTimeTool.GetCDTimeStr(lvuoConfig.build_cd);
        BuildingTime.text = str;


        var item = ItemModel.Get(data.Config.item_id.ToString());
        // A missing item or a zero stock hides the button, whatever the cap or cost.
        if (item == null || item.num == 0)
        {
            BtnEnter.gameObject.SetActiveEx(false);
            DisableText.gameObject.SetActiveEx(true);
            DisableText.text = TextConfig.Tr(10200058);
        }
        else
        {
            BtnEnter.gameObject.SetActiveEx(true);
            DisableText.gameObject.SetActiveEx(false);

            // The cap is checked before the cost, so a capped building shows the cap message even
            // when it is also unaffordable.
            if (data.Count >= data.Config.build_max && data.Config.build_max != -1)
            {
                BtnEnter.gameObject.SetActiveEx(false);
                DisableText.gameObject.SetActiveEx(true);
                DisableText.text = TextConfig.Tr(10200050);
            }
            //资源不足不可放置新建筑
            //建造费用
            else if ((lvuoConfig != null)
                && lvuoConfig.BuildCost.HaveEnough(1) == false)
            {
                BtnEnter.gameObject.SetActiveEx(false);
                DisableText.gameObject.SetActiveEx(true);
                DisableText.text = TextConfig.Tr(10200027);
            }
        }

        //建造费用
        for (int i = 0; i < 3; i++)
        {
            if (lvuoConfig != null && i < lvuoConfig.BuildCost.Count)
            {
                var cost = lvuoConfig.BuildCost[i];
                CostIcons[i].gameObject.SetActiveEx(true);
                CostIcons[i].spriteInfo = cost.GetSmallIcon();
                CostIcons[i].SetNativeSize();
                CostValues[i].gameObject.SetActiveEx(true);
                CostValues[i].text = cost.num.ToString();
                // Only gold costs are compared with the player's gold; those exceeding it turn
                // red.
                if (cost.type == CRUnit.Type.gold && lvuoConfig.BuildCost[i].num > PlayerModel.gold)
                {
                    CostValues[i].color = new Color32(204, 54, 54, 255);
                }

            }
            else
            {
                CostIcons[i].gameObject.SetActiveEx(false);
                CostValues[i].gameObject.SetActiveEx(false);
            }

        }

    }

    public void OnInfoClick()
    {
        ViewController.Navigation.OpenViewAsync<BuildingPreView>(false, (ret) =>
        {
            var page = ret as BuildingPreView;
            page.SetConfig(_data.Config);
        });
    }

    public void OnEnterClick()
    {
        // The list view closes before placement drawing starts with the stored config.
        ViewController.Navigation.CloseView();
        TilemapInterface.I.OnDesignDrawStarted(_data.Config);
    }
}
