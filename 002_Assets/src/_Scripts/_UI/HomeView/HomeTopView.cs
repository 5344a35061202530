/*
 * Home screen top bar: player name, energy and level bars, gold, soul and faith counts, plus
 * buttons that open the energy, recharge, option and self-info views. RefreshUI redraws every
 * value from PlayerModel through __CommonResChange. When energy is below its cap, it also sets the
 * countdown to full recovery. It runs on Start and on every OnEnable, and each double-underscore
 * method redraws a single value.
 */
using UnityEngine;

public class HomeTopView : ViewController
{
    //头像UI

    public UIText PlayerName;
    public VELDEBEXButton EnergyPlus;
    public UIText Gold;
    public UIText Hun;
    public UIText XinYang;
    public VELDEBEXButton CountPlus;  //记忆片
    public VELDEBEXButton Settings;

    public VELDEBEXSlider EnergySlider;
    public VELDEBEXSlider LevelSlider;
    public GameObject EnergyTip;        //体力CD时提示


    private string EnergyFormat = "{0}/{1}";

    public override void RefreshUI()
    {
        base.RefreshUI();
        __CommonResChange();
        // The countdown component lives under EnergyTip, which is shown only while the energy bar
        // is pressed.
        var countdown = EnergyTip.GetComponentInChildren<CoolDown>();
        if (PlayerModel.ap < PlayerModel.ap_max)
        {
            int rest = PlayerModel.ap_max - PlayerModel.ap;
            // End time of full recovery: ap_updatetime plus the missing points times ap_recovery
            // times 60, minus the server offset. For example, ap 95 of 100 with ap_recovery 6
            // gives updatetime + 1800 - offset.
            countdown.EndTime = PlayerModel.ap_updatetime + rest * ConfigModel<GameConfigConfig>.User.ap_recovery*60 - GameTimeTool.ServerTimeOffset;
        }
        else
        {
            // At full energy no countdown is set; the label shows the countdown's finished text
            // instead.
            EnergyTip.GetComponentInChildren<VELDEBEXText>().text = countdown.FinishedText;
        }
    }

    void Start()
    {
        RefreshUI();
    }
    

    public void OnClickPlayerInfo()
    {
        Navigation.SwitchView<FriendInfoView>(ret =>
        {
            (ret as FriendInfoView).SetModel(FriendInfoModel.GetSelfModel());
        });
    }

    public void OnPowerDown()
    {
        EnergyTip.SetActiveEx(true);
    }

    public void OnPowerUp()
    {
        EnergyTip.SetActiveEx(false);
    }

    public void OnClickEnergyPlus()
    {
        Navigation.OpenViewAsync<EnergyTipView>(false);
    }

    public void OnClickXinYangPlus()
    {
        AlertHelper.OpenRechargeStoreView();
    }

    public void OnClickSettings()
    {
        Navigation.OpenViewAsync<GameOptionView>(false);
    }

    public void CallBack(System.Object o)
    {
        Utils.Log(o);
    }

    void OnDestory()
    {

    }

    protected override void OnEnable()
    {
        base.OnEnable();
        RefreshUI();
    }

    #region 刷新消息

    void __nicknamechange()
    {
        PlayerName.text = PlayerModel.nickname;
    }

    void __apchange()
    {
        var ap = PlayerModel.ap;
        var apmax = PlayerModel.ap_max;
        EnergySlider.SetProgressText(string.Format(EnergyFormat, ap, apmax));
        // Multiplying by 1f forces float division, so 30 of 120 fills 0.25 rather than 0.
        EnergySlider.SetFillAmount(ap * 1f / apmax);
    }

    public void __levelchange()
    {
        var lvl = PlayerModel.level;
        var exp = PlayerModel.exp;
        // exp_next is a float so that exp / exp_next is not integer division.
        float exp_next = PlayerModel.exp_next;
        LevelSlider.SetProgressText(lvl.ToString());
        LevelSlider.SetFillAmount(exp / exp_next);
    }

    public void __goldchange()
    {
        Gold.text = PlayerModel.gold.ToString();
    }

    void __soulchange()
    {
        Hun.text = PlayerModel.soul.ToString();
    }

    void __faithchange()
    {
        // The displayed faith is paid plus free faith; both handlers write the same sum.
        XinYang.text = (PlayerModel.faith + PlayerModel.faith_free).ToString();
    }
    void __freefaithchange()
    {
        XinYang.text = (PlayerModel.faith + PlayerModel.faith_free).ToString();
    }


    /// <summary>
    /// Redraws every resource in one pass; used by RefreshUI.
    /// </summary>
    void __CommonResChange()
    {
        __nicknamechange();
        __apchange();
        __levelchange();
        __goldchange();
        __soulchange();
        __faithchange();
    }
    



    void HideMainUI(object o)
    {

    }
    #endregion
}
