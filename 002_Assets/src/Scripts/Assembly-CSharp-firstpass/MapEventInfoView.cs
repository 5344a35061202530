/*
 * Fills a dialog that describes a map event: wave count, enemy level, cost, background art,
 * advantage element icons, a table of drop rewards and a row of extra first-pass reward icons. A
 * caller first passes in a map event config through SetConfig or a boss activity config through
 * SetConfigByBossActivity. Unity's Start then reads whichever config is set, with the map event
 * config checked first. Start builds the reward list and reloads DropTable, which calls back into
 * the data source methods that index that list. The extra reward icons are cloned from Template
 * during SetConfig itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using DG.Tweening;
using LitJson;
using System.Linq;
public class MapEventInfoView : ViewController, ITableViewDataSource
{
    public TableViewController DropTable;
    public GameObject FirstPassTip;
    public UIImage ElementIcon;
    public UIImage BG;
    public UIImage FG;
    public UIText WaveCount;
    public UIText Level;
    public UIText Cost;

    public GameObject BossBg;//捕猎活动界面特殊处理
    public UIText BossWaveCount;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public ResourceIcon Template;

    public Transform AniTrans;

    List<ItemConfig> Drops;

    /// <summary>
    /// Backing list for DropTable, with exp removed, duplicates removed and entries sorted by id; a
    /// cell's Index is its position here.
    /// </summary>
    List<CRUnit> _reward = new List<CRUnit>();

    protected virtual void Start()
    {
        _reward.Clear();

        if (_config != null)
        {
            // For event type 6, the event's own Reward is merged with the fail, success and damage
            // rewards of the MultipleBossConfig that has the same event_id.
            if (_config.event_type == 6)
            {
                _reward.AddRange(_config.Reward);

                MultipleBossConfig mulConfig = ConfigModel<MultipleBossConfig>.Get(_config.event_id);

                _reward.AddRange(mulConfig.FailReward);
                _reward.AddRange(mulConfig.SuccessReward);
                _reward.AddRange(mulConfig.DamageReward);

                // Duplicates are found with IsEquals; for example, two item units with id 5 end up
                // as one entry.
                _reward = _reward.FindAll(cr => { return cr.type != CRUnit.Type.exp; }).
                Distinct(new ListCompare<CRUnit>(IsEquals)).ToList();
            }
            else
            {
                _reward = _config.Reward.FindAll(cr => { return cr.type != CRUnit.Type.exp; }).
                Distinct(new ListCompare<CRUnit>(IsEquals)).ToList();
            }

            WaveCount.text = BattleConfig.GetWaveCount(_config.battle_id).ToString();
            Level.text = _config.enemy_level.ToString();
            // A cost with no Unit shows "0".
            this.Cost.text = _config.Cost.Unit == null ? "0" : _config.Cost.Unit.num.ToString();

            BossBg.SetActiveEx(false);
            BG.SetActiveEx(true);

            BG.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageBossPath + _config.pic_name_bg);
            FG.spriteInfo = Loader.GetSpriteInfo(PathInfo.ImageBossPath + _config.pic_name_fg);
            // Called after the sprite is assigned, so FG takes that sprite's pixel size.
            FG.SetNativeSize();

            if (_config.AdvElement.Count == 0)
            {
                // With no advantage elements, the whole icon container is hidden, not just the
                // icon.
                ElementIcon.transform.parent.SetActiveEx(false);
            }
            else
            {
                ElementIcon.transform.parent.SetActiveEx(true);
                for (int i = 0; i < _config.AdvElement.Count; i++)
                {
                    // The first element reuses the existing ElementIcon, and each later element
                    // gets a clone placed under the same parent.
                    if (i == 0)
                    {
                        GameImageTool.SetElementIconAsync(ElementIcon, _config.AdvElement[i]);
                        ElementIcon.SetActiveEx(true);
                    }
                    else
                    {
                        //根据elementIcon克隆预设
                        UIImage img = GameObject.Instantiate(ElementIcon.gameObject, ElementIcon.transform.parent).GetComponent<UIImage>();
                        img.SetActiveEx(true);
                        GameImageTool.SetElementIconAsync(img, _config.AdvElement[i]);
                    }
                }
            }

        }
        else if (_bossEventConfig != null)
        {
            _reward = _bossEventConfig.RewardShow.FindAll(cr => { return cr.type != CRUnit.Type.exp; }).
                Distinct(new ListCompare<CRUnit>(IsEquals)).ToList();

            // The boss layout shows the number of enemy ids as its wave count.
            BossWaveCount.text = _bossEventConfig.enemy_id.ToArray().Count.ToString();

            BossBg.SetActiveEx(true);
            BG.SetActiveEx(false);
        }

        // Sorts by ascending id after either branch; if neither config was set, _reward stays
        // empty and the table shows no cells.
        _reward.Sort((u1, u2) => { return u1.id.CompareTo(u2.id); });
        DropTable.Reload();
    }

    /// <summary>
    /// Units of different types never match. The five listed types match only on equal id, while
    /// any other shared type matches by type alone, so only one unit of such a type survives.
    /// </summary>
    private bool IsEquals(CRUnit u1, CRUnit u2)
    {
        if (u1.type == u2.type)
        {
            switch (u1.type)
            {
                case CRUnit.Type.item:
                case CRUnit.Type.role:
                case CRUnit.Type.trump:
                case CRUnit.Type.memory:
                case CRUnit.Type.skin:
                    return u1.id == u2.id;
                default:
                    return true;
            }
        }
        return false;
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {
        CommonInfoViewHelper.OpenAssetInfoView(_reward[cell.Index]);
    }

    public int OnCellCountGet(TableViewController table)
    {
        return _reward.Count;
    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
        Utils.Log("LongTouchDrop:" + cell.Index);
    }

    public UnityEngine.Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        // Every drop cell has a fixed size of 125 by 125.
        return new Vector2(125, 125);
    }

    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as ResourceIcon).SetCrUnit(_reward[cell.Index], false, false);
    }

    protected MapEventConfig _config;
    List<CRUnit> mCRUnits;
    /// <summary>
    /// Stores the config that Start reads and builds one ResourceIcon per ExtraReward. A null or
    /// empty list hides both the tip and the template.
    /// </summary>
    public void SetConfig(MapEventConfig cfg)
    {
        _config = cfg;
        mCRUnits = cfg.ExtraReward;
        if (mCRUnits == null || mCRUnits.Count == 0)
        {
            Template.gameObject.SetActiveEx(false);
            FirstPassTip.SetActiveEx(false);
            return;
        }
        FirstPassTip.SetActiveEx(true);
        // Template is made active while it is cloned so the copies start visible, and is hidden
        // again after the loop.
        Template.gameObject.SetActiveEx(true);
        for (int i = 0; i < mCRUnits.Count; i++)
        {
            GameObject go = GameObject.Instantiate(Template.gameObject, Template.transform.parent);
            ResourceIcon mIcon = go.GetComponent<ResourceIcon>();
            mIcon.OnCreate();
            // OnClickResourceIcon uses this Index to look up the matching entry in mCRUnits.
            mIcon.Index = i;
            mIcon.SetCrUnit(mCRUnits[i]);
        }
        Template.gameObject.SetActiveEx(false);
    }

    private BossEventConfig _bossEventConfig;
    public void SetConfigByBossActivity(BossEventConfig cfg)
    {
        // Hides the extra-reward row; Start uses this config only when _config is null.
        _bossEventConfig = cfg;
        Template.gameObject.SetActiveEx(false);
        FirstPassTip.SetActiveEx(false);
    }

    void OnClickResourceIcon(object data)
    {
        int index = (data as ResourceIcon).Index;
        if (mCRUnits == null || mCRUnits.Count <= 0)
        {
            return;
        }
        CommonInfoViewHelper.OpenAssetInfoView(mCRUnits[index]);
    }

    public void OnViewOpenBegan()
    {
        // Pop-in effect that scales the view to 1.1 over 0.1 s, then back to 1 over 0.08 s.
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(delegate { AniTrans.DOScale(Vector3.one, 0.08f); });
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

}
