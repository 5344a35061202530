
/*
 * Displays one recharge commodity in a dialog and passes a purchase request to the payment helper.
 * SetRechargeInfo keeps the record in mRechargeData and fills the name, description, icon, price,
 * buy button state, limit tip and activity tip from it. OnBuyClikk reads that same stored record,
 * so it acts only after SetRechargeInfo has received a non-null commodity.
 */
using UnityEngine;
using UnityEngine.UI;

public class RechargePurchaseView : ViewController
{
    public RectTransform AniTrans;
    public RectTransform InfoTrans;
    public ResourceIcon icon;
    public UIText Info;
    public UIText Name;
    public UIText Used;
    public UIImage RechargeIcon;
    public UIImage UsedIcon;
    public VELDEBEXButton BtnOk;
    public UIText LimitTimeTip;
    public UIText ActivityTipText;   //活动时间提示

    protected RechargeCommodityDataVo mRechargeData;

    /// <summary>
    /// One instance is reused for every commodity; only the sprite name changes, while the atlas
    /// stays fixed.
    /// </summary>
    protected SpriteInfo mCommoditySpriteInfo = new SpriteInfo()
    {
        _atlasName= "Recharge"
    };

    /// <summary>
    /// Filled with the purchase limit as {0} and the remaining buyable count as {1}.
    /// </summary>
    protected string LimitFormat = "#$15e6056e$#{0}#$e07fd0a5$#{1}#$56aac9da$#";
    protected string CanBuyFormat = "#$c8ecbb39$#{0}</color>";
    protected string ActivityFormat = "#$c032f930$#{0}#$326fd0$#{1}</color>";
    #region ViewController

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    #endregion


    protected override void OnEnable()
    {
        base.OnEnable();
    }

    private void OnDisable()
    {
    }

    protected override void Awake()
    {
        base.Awake();
    }
    public override void RefreshUI()
    {
        base.RefreshUI();
    }

    public void SetRechargeInfo(RechargeCommodityDataVo recharge)
    {
        // Assigned before the null check, so passing null clears any earlier commodity and makes
        // the buy click do nothing.
        mRechargeData = recharge;

        if (mRechargeData == null)
            return;

        Name.text = mRechargeData.recharge_name;
        Info.text = mRechargeData.description;

        mCommoditySpriteInfo._spriteName = mRechargeData.recharge_pic;
        RechargeIcon.spriteInfo = mCommoditySpriteInfo;
        RechargeIcon.SetNativeSize();

        // The N format gives two decimals with group separators in the current culture, e.g.
        // 1234.5 becomes "1,234.50".
        Used.SetText($"￥ {mRechargeData.Price:N}");

        BtnOk.SetEnabled(mRechargeData.CanBuy);

        // Limited items show the limit and remaining count while still buyable, otherwise a time
        // derived from expire_time; unlimited items get an empty tip.
        if (mRechargeData.IsLimitProduct)
        {
            if (mRechargeData.CanBuy)
            {
                LimitTimeTip.SetText(string.Format(LimitFormat, mRechargeData.limit, mRechargeData.CanBuyCount));
            }
            else
            {
                LimitTimeTip.SetText(string.Format(CanBuyFormat, GameTimeTool.GetRechargeTime(mRechargeData.expire_time)));
            }
        }
        else
        {
            LimitTimeTip.SetText(string.Empty);
        }

        //活动
        if (!mRechargeData.IsBonus || (mRechargeData.start_time == 0 && mRechargeData.end_time == 0))
        {
            ActivityTipText.SetActiveEx(false);
        }
        else
        {
            ActivityTipText.SetActiveEx(true);

            // Both branches pass the same two formatted times and differ only in the text id.
            if (mRechargeData.start_time == 0)   //永久
            {
                ActivityTipText.SetText(TextConfig.Tr(11900036, GameTimeTool.GetTimeStr(mRechargeData.start_time), GameTimeTool.GetTimeStr(mRechargeData.end_time)));
            }
            else
            {
                ActivityTipText.SetText(TextConfig.Tr(11900035, GameTimeTool.GetTimeStr(mRechargeData.start_time), GameTimeTool.GetTimeStr(mRechargeData.end_time)));
            }
        }
    }

    /// <summary>
    /// 充值按钮点击
    /// </summary>
    public void OnBuyClikk()
    {
        if (mRechargeData == null)
            return;

        LanraLorHelper.HandlePayLogic(mRechargeData);
    }
}
