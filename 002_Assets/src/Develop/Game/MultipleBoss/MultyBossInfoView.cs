/*
 * Dialog showing one multi-boss instance. SetModel fills the name, description, title, element,
 * level and HP from the model and its map event config. The three buttons each run a request or
 * open a subview, passing the same model.
 */
using UnityEngine;

public class MultyBossInfoView : ViewController
{
    public VELDEBEXText BossName;
    public VELDEBEXText BossInfo;
    public UIImage BossTitle;
    public UIImage Element;
    public DBText Level;
    public VELDEBEXText Hp;
    public RectTransform HpBarRect;

    MultyBossModel _model;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public void SetModel(MultyBossModel model)
    {
        _model = model;
        BossName.text = model.BossName;
        BossInfo.text = model.BossInfo;
        model.SetTitleIcon(BossTitle);
        GameImageTool.SetElementIconAsync(Element, model.BossElement );

        var mapEvt = ConfigModel<MapEventConfig>.Get(model.eventId);
        // Level shows the map event's name and enemy level, not values taken from the boss model.
        Level.SetValues(mapEvt.event_name, mapEvt.enemy_level);
        
        Hp.text = model.leftBlood + "/" + model.maxBlood;
        // The bar's right anchor is the remaining HP fraction, so 300 of 1200 gives 0.25.
        HpBarRect.anchorMax = new Vector2((float)model.leftBlood / model.maxBlood, 1);
    }

    // 求援
    public void OnSendClick()
    {
        Navigation.OpenViewAsync<MultyBossSendView>(false, ret => (ret as MultyBossSendView).SetModel(_model));
    }

    // 战斗记录
    public void OnHistoryClick()
    {
        // The history view opens only from the request's callback, after FightRecord has run with
        // this model.
        MultyBossRequest.FightRecord(_model, () =>
            Navigation.OpenViewAsync<MultyBossHistoryView>(false, ret => (ret as MultyBossHistoryView).SetModel(_model)));
    }

    // 奖励
    public void OnRewardClick()
    {
        // Likewise, the reward view opens only once the ShowReward request calls back.
        MultyBossRequest.ShowReward(_model, () =>
            Navigation.OpenViewAsync<MultyBossRewardView>(false, ret => (ret as MultyBossRewardView).SetModel(_model)));
    }
}
