/*
 * Dialog that shows a daily boss's portrait, name and description together with its attempt
 * counts, and opens team selection when confirmed. SetModel must be called before RefreshUI,
 * because RefreshUI reads both models. RefreshUI stores the remaining count in num, and OnOkClick
 * checks it to block entry at zero or below.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DailyBossView : ViewController
{
    public UIImage bossIcon;
    public UIText bossName;
    public UIText introduce;
    public UIText haveCountText;
    public UIText countText;
    public UIText haveCount;
    public UIText count;
    public UIText tip;

    MapExploreModel m_model;
    MapEventModel m_eventModel;

    /// <summary>
    /// Starts at Int32.MaxValue so the OK check passes when no limit is reported.
    /// </summary>
    Int32 num = Int32.MaxValue;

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

    public override void RefreshUI()
    {
        base.RefreshUI();
        List<EnemyConfig> infoList = BattleConfig.GetEnemeyWithBattleId(m_eventModel.Config.battle_id);
        // Only the first enemy of the battle supplies the portrait and texts. With an empty list,
        // the previous values are left in place.
        if (infoList.Count > 0)
        {
            EnemyInfoConfig info = EnemyInfoConfig.Get(infoList[0].enemy_info_id);
            ResourcesConfig.Get(info.resource_id).SetBossIcon(bossIcon);
            bossName.text = info.enemy_name;
            introduce.text = info.description;
        }

        this.haveCountText.text = TextConfig.Tr(10102018);
        this.countText.text = TextConfig.Tr(10102019);
        Int32 max, cur;
        m_model.UpdateLimitCount(m_eventModel, out max, out cur);
        // When both values are -1, the limit counters show placeholder text and num keeps its
        // previous value, which is MaxValue unless an earlier refresh set it.
        if (max == -1 && cur == -1)
        {
            this.haveCount.text = "#$15d456b6$#";
            this.count.text = "#$15d456b6$#";
        }
        else
        {
            this.haveCount.text = max.ToString();
            this.count.text = cur.ToString();
            num = cur;
        }
        this.tip.text = TextConfig.Tr(11900027);
    }
    public void SetModel(MapExploreModel model, MapEventModel eventModel)
    {
        this.m_model = model;
        this.m_eventModel = eventModel;
    }

    public void OnOkClick()
    {
        if (num <= 0)
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200044));
            return;
        }
        TeamChooseView.OpenWithQuest(m_eventModel.Config);
    }
}
