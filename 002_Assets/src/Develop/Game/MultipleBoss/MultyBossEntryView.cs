/*
 * Dialog for entering a multi-player boss event. SetConfig stores the map event config, and
 * RefreshUI needs that config to be set first. RefreshUI loads the boss config by event id and
 * fills in the boss details, the cost slots and the attempt limit. OnBattleClick then checks the
 * stored limit and each cost, and asks the server for the player's own bosses. It opens team
 * selection unless an unfinished boss for this event already exists.
 */
using UnityEngine;

public class MultyBossEntryView : ViewController
{
	public UIImage Title;
    public UIText BossName;
    public UIText BossInfo;
    public UIImage Element;
    public DBText Level;
    public UIText Hp;

    public GameObject LimitGo;
    public UIText haveCountText;
    public UIText countText;
    public UIText haveCount;
    public UIText count;

    public UIText Time;
    public UIText Tips;
    public UIText limitTip;

    public CostItemIcon[] Costs;

    MultipleBossConfig _bossCfg;
    MapEventConfig _mapCfg;

    /// <summary>
    /// Starts at int.MaxValue so the limit check in OnBattleClick does not block before RefreshUI
    /// runs; RefreshUI overwrites it through UpdateLimitCount.
    /// </summary>
    int limitNum = int.MaxValue;
	
	public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public void SetConfig(MapEventConfig config)
    {
        _mapCfg = config;
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        _bossCfg = ConfigModel<MultipleBossConfig>.Get(_mapCfg.event_id);

        // Each slot shows the matching config cost. Slots past the config's cost count, or whose
        // cost type is none, are hidden: with three slots and costs [energy, none], only slot 0
        // shows.
        for (int i = 0; i < Costs.Length; ++i)
        {
            if (i < _mapCfg.Cost.Count && _mapCfg.Cost[i].type != CRUnit.Type.none)
            {
                Costs[i].SetItemCost(_mapCfg.Cost[i]);
                Costs[i].SetActiveEx(true);
            }
            else
            {
                Costs[i].SetActiveEx(false);
            }
        }

		var enemy = _bossCfg.Boss;
		enemy.Info.SetBossTitleImage(Title);
        BossName.text = enemy.Info.enemy_name;
        BossInfo.text = enemy.Info.description;
        GameImageTool.SetElementIconAsync(Element, enemy.Info.element);
        Level.SetValues(enemy.Info.enemy_name, enemy.level);
        Hp.text = enemy.hp.ToString();
        // The time text receives boss_time divided by 60, so 1800 becomes 30.
        Time.text = TextConfig.Tr(11900016, _bossCfg.boss_time / 60);
        Tips.text = TextConfig.Tr(11900017, _bossCfg.boss_damage);

        var file = UserModel<MapExploreModel, MapExploreConfig>.Get(_mapCfg.explore_id);
        var mapModel = UserModel<MapEventModel, MapEventConfig>.Get(_mapCfg.event_id);
        int have;
        // Both counts come back as -1 when there is no limit to show. The limit block is then
        // hidden and limitNum stays -1, which OnBattleClick does not treat as exhausted.
        file.UpdateLimitCount(mapModel, out have, out limitNum);
        if (have == -1 && limitNum == -1)
        {
            LimitGo.SetActive(false);
            haveCount.text = "#$15d456b6$#";
            count.text = "#$15d456b6$#";
        }
        else
        {
            LimitGo.SetActive(true);
            haveCountText.text = TextConfig.Tr(10102018);
            countText.text = TextConfig.Tr(10102019);
            haveCount.text = have.ToString();
            count.text = limitNum.ToString();
        }

        limitTip.text = TextConfig.Tr(11900028);
    }

    public void OnBattleClick()
    {
        // Only an exact zero blocks the fight; the -1 of an unlimited event passes.
        if (limitNum == 0)
        {
            var str = TextConfig.Tr(10200044);
            TextChangedView.AddChangedAndShow(str);
            return;
        }

        for (int i = 0, lenI = _mapCfg.Cost.Count; i < lenI; ++i)
        {
            if (_mapCfg.Cost[i].type != CRUnit.Type.none)
            {
                if (!_mapCfg.Cost[i].HaveEnough(1))
                {
                    var str = TextConfig.Tr(10200096);
                    TextChangedView.AddChangedAndShow(str);

                    return;
                }
            }
            else
            {
                if (!_mapCfg.Cost[i].HaveEnough(1))
                {
                    Navigation.OpenViewAsync<EnergyTipView>(false, null);
                    
                    return;
                }
            }
        }

        // The server fetch refreshes MyBossDic before it is read. An existing boss for this event
        // blocks a new fight until it is finished.
        MultyBossRequest.GetMyBoss(new Callback(() => {
            if (MultyBossUser.MyBossDic.ContainsKey(_mapCfg.event_id))
            {
                var boss = MultyBossUser.MyBossDic[_mapCfg.event_id];
                if (boss.IsFinished)
                {
                    TeamChooseView.OpenWithQuest(_mapCfg);
                }
                else
                {
                    var str = TextConfig.Tr(10200083);
                    TextChangedView.AddChangedAndShow(str);
                }
            }
            else
            {
                TeamChooseView.OpenWithQuest(_mapCfg);
            }
        }));
    }
}
