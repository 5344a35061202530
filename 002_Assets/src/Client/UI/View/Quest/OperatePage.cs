/*
 * Shows activity banners, either through a table whose data source is this page or, for exactly
 * one banner, through a standalone cell with the table hidden. SetConfig stores the banner configs
 * and redraws; the table then calls OnCellCountGet and OnCellUpdate, which read those configs, and
 * a tap goes through OnCellClick to OnClickByConfig. A banner either enters its own jump target
 * or, without one, opens the boss or quest activity named by its event_id. SetModel stores
 * activity models and resizes the page for one or several.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class OperatePage : ViewController, ITableViewDataSource {

    public TableViewController Table;
    public TableViewCell singleCell;

    private List<OperateActivityModel> _activities;
    private List<ActivityBannerConfig> activityBannerConfigs;

    private SpriteInfo defaultSprite;
    protected override void Awake()
    {
        base.Awake();
        // The single cell's starting sprite, read before any banner replaces it, becomes the
        // fallback for banners without an icon.
        defaultSprite = singleCell.GetComponentInChildren<UIImage>().spriteInfo;
    }

    public void SetConfig(List<ActivityBannerConfig> cfgs)
    {
        // An inactive page ignores new configs and keeps the old ones.
        if(!gameObject.activeSelf)
        {
            return;
        }

        activityBannerConfigs = cfgs;

        // One banner uses singleCell, given index 0 and drawn directly through OnCellUpdate; any
        // other count, zero included, reloads the table.
        if (activityBannerConfigs.Count == 1)
        {
            Table.SetActiveEx(false);
            singleCell.SetActiveEx(true);
            singleCell.Index = 0;
            OnCellUpdate(Table, singleCell);
        }
        else
        {
            Table.SetActiveEx(true);
            singleCell.SetActiveEx(false);
            Table.Reload();
        }
    } 

    public void SetModel(List<OperateActivityModel> models){

        if(!gameObject.activeSelf)
        {
            return;
        }

        _activities = models;

        // One model shrinks the page to 300 by 100 and uses singleCell; any other count uses the
        // table at 300 by 170, shifted 5 left unless there are exactly two.
        if (_activities.Count == 1)
        {
            Table.SetActiveEx(false);
            singleCell.SetActiveEx(true);
            this.Rect().sizeDelta = new Vector2(300, 100);
            singleCell.Index = 0;
            OnCellUpdate(Table, singleCell);
        }
        else
        {
            Table.SetActiveEx(true);
            singleCell.SetActiveEx(false);
            this.Rect().sizeDelta = new Vector2(300, 170);

            if(_activities.Count == 2)
            {
                Table.Rect().anchoredPosition = Vector2.zero;
            }
            else
            {
                Table.Rect().anchoredPosition = new Vector2(-5, 0);
            }
           

            Table.Reload();
        }
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {

        // Taps always resolve through the banner configs.
        OnClickByConfig(cell);
    }

    private void OnClickByModel(TableViewCell cell)
    {
        var m = _activities[cell.Index];
 
        if (m.IsValid())
        {
            ModelMgr.GetInstance().GetModel<OperateActivityData>().currAct = m;
            switch ((OperateActivityData.ActType)m.type)
            {
                case OperateActivityData.ActType.Boss:
                    BossActivityRequest.BossActInfo(m.act_id, () =>
                    {
                        ViewController.Navigation.OpenViewAsync<BossActivityEntryView>(false, (ret) =>
                        {
                            BossActivityModel.SetOpenFrom(BossActivityModel.OpenFrom.Quest);
                            (ret as BossActivityEntryView).SetModel(m);
                        });
                    });
                    break;
                case OperateActivityData.ActType.Quest:
                    QuestView.OpenView(m.map_id);
                    break;
            }
        }
        else
        {
            //跳出活动结束提示
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200095));
        }
        
    }

    private void OnClickByConfig(TableViewCell cell)
    {
        // Entry conditions come first; a failed one shows its own description and stops.
        var m = activityBannerConfigs[cell.Index];

        //检查是否符合条件
        if (!m.Condition.CanEnter())
        {
            //不满足条件
            TextChangedView.AddChangedAndShow(m.Condition.GetConditionDes());
            return;
        }

        // Without a jump unit, event_id is looked up as an activity: Boss fetches its info, then
        // opens the entry view marked as opened from Home; Quest opens its map; an unknown id does
        // nothing.
        if (m.Jump.Unit == null)
        {
            OperateActivityData OAD = ModelMgr.GetInstance().GetModel<OperateActivityData>();
            OperateActivityModel model = OAD.GetActivityById(m.event_id);
            if (model != null)
            {
                OAD.currAct = model;
                switch ((OperateActivityData.ActType)model.type)
                {
                    case OperateActivityData.ActType.Boss:
                        BossActivityRequest.BossActInfo(model.act_id, () =>
                        {
                            ViewController.Navigation.OpenViewAsync<BossActivityEntryView>(false, (ret) =>
                            {
                                BossActivityModel.SetOpenFrom(BossActivityModel.OpenFrom.Home);

                                (ret as BossActivityEntryView).SetModel(model);
                            });
                        });
                        break;
                    case OperateActivityData.ActType.Quest:
                        QuestView.OpenView(model.map_id);
                        break;
                }
            }
        }
        // Checked separately, so a banner with a jump unit only runs Enter.
        if (m.Jump.Unit != null)
        {
            m.Jump.Unit.Enter();
        }
    }

    public int OnCellCountGet(TableViewController table)
    {
        // Row count follows the configs and is 0 before SetConfig.
        return GetCountByConfig();
    }

    private int GetCountByModel()
    {
        if (_activities == null)
        {
            return 0;
        }
        else {
            return _activities.Count;
        }
    }

    private int GetCountByConfig()
    {
        if(activityBannerConfigs == null)
        {
            return 0;
        }
        else
        {
            return activityBannerConfigs.Count;
        }
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every row is 370 by 170 whatever its index.
        return new Vector2(370, 170);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        // The cell's Index must be valid for activityBannerConfigs.
        UpdateCellByConfig(cell);
    }

    private void UpdateCellByModel(TableViewCell cell)
    {
        UIText text = cell.GetComponentInChildren<UIText>();
        UIImage img = cell.GetComponentInChildren<UIImage>();

        var m = _activities[cell.Index];
        text.text = m.act_name + "   ActID:" + m.act_id;

        SpriteInfo icon = m.GetIcon();

        if (icon != null)
        {
            img.spriteInfo = icon;
        }
        else
        {
            img.spriteInfo = defaultSprite;
        }
    }

    private void UpdateCellByConfig(TableViewCell cell)
    {
        UIText text = cell.GetComponentInChildren<UIText>();
        UIImage img = cell.GetComponentInChildren<UIImage>();

        var m = activityBannerConfigs[cell.Index];

        // Only the image changes; a config without an icon gets the default sprite, and the text
        // is left as it was.
        SpriteInfo icon = m.GetIcon();

        if (icon != null)
        {
            img.spriteInfo = icon;
        }
        else
        {
            img.spriteInfo = defaultSprite;
        }
    }
    private void OnClickTableViewCell()
    {
        // Sends a tap on the standalone cell through the table's handler as index 0.
        singleCell.Index = 0;
        OnCellClick(Table, singleCell);
    }
}
