/*
 * Confirmation dialog for a found multiplayer boss. SetModel shows the boss's title icon, name,
 * level, info and remaining HP, and the battle button closes the dialog and opens team selection
 * with that boss.
 */
using UnityEngine;

// 搜索到的Boss：确认挑战
public class MultyBossEnterView : ViewController
{
    public UIImage TitleIcon;
    public UIText NameText;
    public UIText LevelText;
    public UIText InfoText;
    public UIText HpText;

    private MultyBossModel _model;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public void SetModel(MultyBossModel model)
    {
        _model = model;
        // A null model leaves the fields as they were and makes the battle button do nothing.
        if (model == null)
            return;
        model.SetTitleIcon(TitleIcon);
        NameText.text = model.BossName;
        LevelText.text = model.BossLevel.ToString();
        InfoText.text = model.BossInfo;
        HpText.text = model.leftBlood + "/" + model.maxBlood;
    }

    public void OnBattleClick()
    {
        if (_model == null)
            return;
        OnCloseClick();
        TeamChooseView.OpenWithMultyBoss(_model);
    }
}
