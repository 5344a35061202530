/*
 * Dialog for a boss activity. SetModel stores the activity model and fills in its icon, name,
 * description and remaining time, along with the first boss of the shared
 * BossActivityModel.currModel. The buttons open the explanation, open the rank rewards taken from
 * the same model, or open team selection for the fight while the activity is still valid.
 */
using UnityEngine;

// BOSS活动入口：活动信息、BOSS剩余血量、规则说明、出战
public class BossActivityEntryView : ViewController
{
    public UIImage Icon;
    public UIText ActName;
    public UIText ActDes;
    public UIText Time;
    public UIText BossName;
    public UIText Hp;

    OperateActivityModel _model;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public void SetModel(OperateActivityModel model)
    {
        _model = model;
        RefreshUI();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        if (_model == null)
        {
            return;
        }
        Icon.spriteInfo = _model.GetIcon();
        ActName.text = _model.act_name;
        ActDes.text = _model.act_des;
        Time.text = GameTimeTool.GetRestTime(_model.end_time);

        BossActivityModel boss = BossActivityModel.currModel;
        // Only the first boss in the list is shown; with no current model or an empty list, the
        // name and HP are cleared.
        if (boss != null && boss.boss_list.Count > 0)
        {
            BossModel first = boss.boss_list[0];
            EnemyConfig enemy = ConfigModel<EnemyConfig>.Get(first.bossId, true);
            BossName.text = enemy != null ? enemy.Info.enemy_name : string.Empty;
            Hp.text = first.leftBlood + "/" + first.maxBlood;
        }
        else
        {
            BossName.text = string.Empty;
            Hp.text = string.Empty;
        }
    }

    public void OnExplainClick()
    {
        Navigation.OpenViewAsync<BossActivityExplainView>();
    }

    public void OnRankRewardClick()
    {
        Navigation.OpenViewAsync<RankRewardView>(false, ret => (ret as RankRewardView).SetModel(_model.rankRewardList));
    }

    public void OnBattleClick()
    {
        // Requires SetModel to have run first; an invalid activity shows a text message instead of
        // opening team selection.
        if (!_model.IsValid())
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200095));
            return;
        }
        TeamChooseView.OpenWithBossActivity(null);
    }
}
