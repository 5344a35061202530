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

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public void SetModel(MultyBossModel model)
    {
        BossName.text = model.BossName;
        BossInfo.text = model.BossInfo;
        model.SetTitleIcon(BossTitle);
        GameImageTool.SetElementIconAsync(Element, model.BossElement );

        var mapEvt = ConfigModel<MapEventConfig>.Get(model.eventId);
        Level.SetValues(mapEvt.event_name, mapEvt.enemy_level);
        
        Hp.text = model.leftBlood + "/" + model.maxBlood;
        HpBarRect.anchorMax = new Vector2((float)model.leftBlood / model.maxBlood, 1);
    }
}
