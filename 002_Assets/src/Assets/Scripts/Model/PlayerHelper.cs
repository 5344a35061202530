/*
 * Shows the player's current helper character. Each RefreshUI looks up the role by
 * PlayerModel.helper_id and loads its Live2D figure with touch turned off. It then fills the name,
 * evolution text, affection as love/max with a matching fill bar, the description and an origin
 * label.
 */
using UnityEngine;

public class PlayerHelperPage : ViewController
{
    public AVG.Live2DRole HelperLive2D;
    public UIText HelperName;
    public UIText HelperEvo;
    public UIText HelperLove;
    public VELDEBEXMaskSlider NextLevelPro;
    public UIText Introduction;
    public UIText ComeFrom;

    public override ViewQueue MyViewQueue { get { return ViewQueue.ViewPage; } }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        UpdateHelper();
    }

    void UpdateHelper()
    {
        RoleModel model = UserModel<RoleModel, RoleConfig>.Get(PlayerModel.helper_id);
        model.UpdateLive2D(HelperLive2D);
        HelperLive2D.SetTouchEnabled(false);
        HelperName.text = model.GetNickName();
        HelperEvo.text = model.GetEvoText();
        HelperLove.text = model.love + "/" + model.max_love;
        // Casting first gives a fractional ratio: love 30 of 120 fills 0.25.
        NextLevelPro.SetFillAmount((float)model.love / model.max_love);
        Introduction.text = model.Config.description;
        // An origin value of 10001 picks the first marker string; every other value picks the
        // second.
        ComeFrom.text = (model.Config.come_from == 10001) ? "#$2cd1a4$#" : "#$353169$#";
    }

    public void ChangeHelper()
    {
    }
}
