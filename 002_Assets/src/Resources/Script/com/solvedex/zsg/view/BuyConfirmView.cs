    /*
     * Runs a purchase confirmation dialog for either a regular store item (SetBuyInfo) or a
     * mystery shop item (SetMysteryItem). One of the two must be called first, because the count
     * and buy handlers dereference whichever model was set, and _model takes precedence when it is
     * non-null. Both setters fill the shared name, icon and cost widgets, then enlarge the panel
     * with trump or memory details when the reward is of that type. The count input clamps the
     * quantity and refreshes the cost and button state. After buying, the handlers queue a
     * BuyTrumpResultView, switch to the memory's AVG scene, or show a message and close.
     */
    using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BuyConfirmView : ViewController, ITableViewDataSource
{
    public InputField CountInput;
    public RectTransform AniTrans;
    public RectTransform InfoTrans;
    public ResourceIcon icon;
    public UIText Info;
    public UIText Name;
    public DBText HaveNum;
    public UIText Used;
    public UIImage UsedIcon;
    public UIText Have;
    public UIImage HaveIcon;
    public VELDEBEXButton BtnOk;
    public UIText RestTimeTip;

    [Space(10)]
    [Header("--------------Trump Info Fields--------------")]
    [Space]
    //宝具信息区域
    public GameObject TrumpInfoObj;
    //品阶
    public UIImage Quality;
    public UIText HP;
    public UIText ATK;
    public UIText SPD;
    public UIText SkillName;
    public UIText SkillTime;
    public SkillIcon Skill;
    public UIText SkillDes1;
    public GameObject Skill2Go;
    public UIText SkillDes2;
    public GameObject AidSkillGo;
    public UIText AidSkillDes;
    public UIText AidSkillCount;
    public GameObject MasterSkillGo;
    public UIText MasterSkillDes;
    public UIText MasterSkillCount;
    public UIText TrumpDes;

    [Space(10)]
    [Header("--------------Memory Info Fields--------------")]
    [Space]
    //回忆信息区域

    public GameObject MemoryInfoObj;
    //品阶
    public UIImage Rarity;
    public GameObject FirstGo;
    public GameObject SecondGo;
    public UIText FirstDes;
    public UIText SecondDes;
    public UIText MainDes;
    public GameObject EquipAllTipGo;

    public TableViewController Grid;
    /// <summary>
    /// Roles that can wear the memory reward. SetRoleInfo rebuilds this list, leaving out ids with
    /// no RoleConfig, and the table callbacks below read it by cell index.
    /// </summary>
    protected List<RoleConfig> mRoles = new List<RoleConfig>();
    /// <summary>
    /// Set only when the reward is a memory. The post-purchase handlers check it to choose between
    /// switching to the AVG scene and showing a plain message.
    /// </summary>
    private MemoryConfig memoryConfig;

    private StoreModel _model;
    private ShopItemModel _shopItemModel;
    /// <summary>
    /// Purchases still allowed. 0 disables buying, a positive value caps the count, and a negative
    /// value (possible on the mystery shop path) lets the count rise to MaxBuyCount instead.
    /// </summary>
    private int _Rest;

    private int _buyTrumpResult = -1; //是否展示兑获结果视图. -1为没有兑换成功 0兑换的是宝具　1未拥有的宝具自动转为觉醒道具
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
    protected override void Awake()
    {
        base.Awake();
        icon.OnCreate();
    }
    public override void RefreshUI()
    {
        base.RefreshUI();
    }

    public void SetBuyInfo(StoreModel model)
    {
        _model = model;
        _Rest = _model.Rest;
        Name.text = model.Config.Reward.Unit.GetName();
        HaveNum.SetValues(model.Config.Reward.Unit.GetMax());
        Info.text = model.Config.Reward.Unit.GetDescribe();
        icon.SetCrUnit(model.Config.Reward.Unit, true);
        CRUnit used = model.Config.Cost.Unit;
        UsedIcon.spriteInfo = used.GetSmallIcon();
        HaveIcon.spriteInfo = UsedIcon.spriteInfo;
        // Cost uses whatever _buyCount holds now, which is 1 until the count is changed. For
        // example, a unit cost of 30 and a count of 3 shows 90.
        int usedNum = used.num * _buyCount;
        long haveNum = used.GetMax();
        Used.text = usedNum.ToString();
        Have.text = haveNum.ToString();
        // Enabled only when _Rest is non-zero and the long holding covers usedNum. InputChange
        // applies the same rule again.
        BtnOk.SetEnabled(_Rest != 0 && haveNum >= usedNum);
        // Base tip size. SetResult drops it to 18 when it appends a second line.
        RestTimeTip.fontSize = 20;
        RestTimeTip.SetText(model.RestTip);
        // Resets to the compact layout first, so a reward that is neither trump nor memory keeps
        // the small panel.
        SetStyle(false);

        //宝具展示界面
        if (model.Config.Reward.Unit.type == CRUnit.Type.trump) 
        {
            SetStyle(true);
            TrumpInfoObj.SetActiveEx(true);
            MemoryInfoObj.SetActiveEx(false);
            TrumpConfig trumpConfig = ConfigModel<TrumpConfig>.Get(model.Config.Reward.Unit.id);
            // SetConfig overwrites Name with the trump's own name, replacing the reward unit name
            // set above.
            SetConfig(trumpConfig);    
            SetResult(trumpConfig);
        }
        //回忆展示界面
        else if (model.Config.Reward.Unit.type == CRUnit.Type.memory)
        {
            SetStyle(true);
            TrumpInfoObj.SetActiveEx(false);
            MemoryInfoObj.SetActiveEx(true);
            memoryConfig = ConfigModel<MemoryConfig>.Get(model.Config.Reward.Unit.id);
            Rarity.spriteInfo = memoryConfig.GetRarityIcon();
            MainDes.SetText(memoryConfig.description);
            SetSkillInfo(memoryConfig);
            SetRoleInfo(memoryConfig);
        } 
    }
    private void SetResult(TrumpConfig config)
    {
        if (config.role_id > 0) //可能兑换的是宝具或者自动转为觉醒道具
        {
            // The code is 0 when the user has no RoleModel for this role and 1 when one exists.
            // OpenBuyTrumpResultView reads it after the purchase. A trump with no role id leaves
            // the value untouched.
            this._buyTrumpResult = UserModel<RoleModel, RoleConfig>.Get(config.role_id) == null ? 0 : 1; //因为这个字段标示: 0兑换的是宝具　1未拥有的宝具自动转为觉醒道具
            RoleConfig roleConfig = ConfigModel<RoleConfig>.Get(config.role_id);
            // Builds the decompose notice from the role name and the per-unit amount of the role's
            // Decompose reward.
            string decompose = TextConfig.Tr(11000007, roleConfig.role_name, roleConfig.Decompose.Unit.num);
            // An empty tip simply takes the notice. Otherwise the notice is appended on a new line
            // and the font shrinks from 20 to 18.
            if (string.IsNullOrEmpty(this.RestTimeTip.text))
                this.RestTimeTip.text = decompose;
            else
            {
                this.RestTimeTip.fontSize = 18;
                this.RestTimeTip.text += "\n" + decompose;
            }

        }
    }
     
    public void SetMysteryItem(ShopItemModel model) {
        _shopItemModel = model;
        // The remaining count is stock minus purchases, e.g. num 5 and buyNum 2 give 3. A negative
        // result is shown with text 11000001 instead of a number.
        _Rest = _shopItemModel.num - _shopItemModel.buyNum;
        Name.text = _shopItemModel.config.goods_name;
        HaveNum.SetValues(_shopItemModel.reward.Unit.GetMax());
        Info.text = _shopItemModel.config.goods_descriptiom;
        icon.SetCrUnit(_shopItemModel.reward.Unit, true);
        CRUnit used = _shopItemModel.cost.Unit;
        UsedIcon.spriteInfo = used.GetSmallIcon();
        HaveIcon.spriteInfo = UsedIcon.spriteInfo;
        int usedNum = used.num * _buyCount;
        long haveNum = used.GetMax();
        Used.text = usedNum.ToString();
        Have.text = haveNum.ToString();
        BtnOk.SetEnabled(_Rest != 0 && haveNum >= usedNum);
        RestTimeTip.SetText(TextConfig.Tr(11000002, (_Rest < 0 ? TextConfig.Tr(11000001) : _Rest.ToString())));
        SetStyle(false);

        //宝具展示界面
        if (model.reward.Unit.type == CRUnit.Type.trump)
        {
            SetStyle(true);
            TrumpInfoObj.SetActiveEx(true);
            MemoryInfoObj.SetActiveEx(false);
            TrumpConfig trumpConfig = ConfigModel<TrumpConfig>.Get(model.reward.Unit.id);

            SetConfig(trumpConfig);
            SetResult(trumpConfig);
        }
        //回忆展示界面
        else if (model.reward.Unit.type == CRUnit.Type.memory)
        {
            SetStyle(true);
            TrumpInfoObj.SetActiveEx(false);
            MemoryInfoObj.SetActiveEx(true);
            memoryConfig = ConfigModel<MemoryConfig>.Get(model.reward.Unit.id);
            Rarity.spriteInfo = memoryConfig.GetRarityIcon();
            MainDes.SetText(memoryConfig.description);
            SetSkillInfo(memoryConfig);
            SetRoleInfo(memoryConfig);
        }
    }

    /// <summary>
    /// Switches between two layouts. The compact one is 626x560 with an info area 174 high and the
    /// plain description visible. The enlarged one is 750x650 with an info area 260 high and the
    /// description hidden while a detail panel shows.
    /// </summary>
    private void SetStyle(bool big)
    {
        Info.gameObject.SetActiveEx(!big);
        if (big) {
            AniTrans.sizeDelta = new Vector2(750, 650);
            Vector2 vector2 = InfoTrans.sizeDelta;
            vector2.y = 260;
            InfoTrans.sizeDelta = vector2;
        }
        else {
            AniTrans.sizeDelta = new Vector2(626, 560);
            Vector2 vector2 = InfoTrans.sizeDelta;
            vector2.y = 174;
            InfoTrans.sizeDelta = vector2;
        }
    }

    private void SetConfig(TrumpConfig cfg)
    {
        Name.text = cfg.trump_name;
        Quality.spriteInfo = cfg.GetRarityIcon();
        HP.text = cfg.hp.ToString();
        ATK.text = cfg.attack.ToString();
        SPD.text = cfg.speed.ToString();
        SetBupEffect(cfg);
    }

    private void SetBupEffect(TrumpConfig cfg)
    {
        SkillConfig config = ConfigModel<SkillConfig>.Get(cfg.skill_id);
        SkillName.text = config.skill_name;
        SkillDes1.text = config.description;
        // The skill's power is shown as seconds, e.g. power 12 gives "12s".
        SkillTime.text = string.Format("{0}s", config.power);
        if (string.IsNullOrEmpty(config.description2)) {
            Skill2Go.SetActiveEx(false);
        }
        else {
            Skill2Go.SetActiveEx(true);
            // Places the second description below the first one's container, offset by the first
            // text's preferred height plus 8. For example, a 40-unit text moves it 48 units down,
            // so it follows however far the first text wraps.
            RectTransform rect = (Skill2Go.transform as RectTransform);
            rect.anchoredPosition = (SkillDes1.transform.parent as RectTransform).anchoredPosition -
                Vector2.up * (SkillDes1.preferredHeight + 8);
            SkillDes2.text = config.description2;
        }
        Skill.SetConfig(config);
        SubSkillConfig main = null;
        SubSkillConfig aid = null;
        // If several sub-skills share a type, the last one in SubSkillId wins. Ids without a
        // config are skipped.
        foreach (int id in cfg.SubSkillId) {
            SubSkillConfig skillconfig = ConfigModel<SubSkillConfig>.Get(id);
            if (skillconfig == null)continue;
            if (skillconfig.skill_type == (int)SubSkillType.Assistant) {
                aid = skillconfig;
            }
            else if (skillconfig.skill_type == (int)SubSkillType.Main) {
                main = skillconfig;
            }
        }
        // Each block is hidden when no sub-skill of its type was found.
        if (main != null) {
            AidSkillGo.SetActiveEx(true);
            AidSkillDes.text = main.description;
        }
        else {
            AidSkillGo.SetActiveEx(false);
        }
        if (aid != null) {
            MasterSkillGo.SetActiveEx(true);
            MasterSkillDes.text = aid.description;
        }
        else {
            MasterSkillGo.SetActiveEx(false);
        }
        TrumpDes.text = cfg.description;
    }

    /// <summary>
    /// Shows at most the first two sub-skills of the memory. A slot is hidden when the list is too
    /// short to fill it.
    /// </summary>
    protected void SetSkillInfo(MemoryConfig config)
    {
        if (config.SubSkillIds.Count > 0)
        {
            FirstGo.SetActiveEx(true);
            FirstDes.text = ConfigModel<SubSkillConfig>.Get(config.SubSkillIds[0]).description;
        }
        else
        {
            FirstGo.SetActiveEx(false);
        }
        if (config.SubSkillIds.Count > 1)
        {
            SecondGo.SetActiveEx(true);
            SecondDes.text = ConfigModel<SubSkillConfig>.Get(config.SubSkillIds[1]).description;
        }
        else
        {
            SecondGo.SetActiveEx(false);
        }
    }

    /// <summary>
    /// When no wearable role resolves, the grid is hidden and EquipAllTipGo is shown instead. The
    /// table is reloaded only when there is at least one role.
    /// </summary>
    protected void SetRoleInfo(MemoryConfig config)
    {
        mRoles.Clear();
        foreach (int id in config.WearRoleIds)
        {
            RoleConfig tConfig = ConfigModel<RoleConfig>.Get(id);
            if (tConfig != null)
            {
                mRoles.Add(tConfig);
            }
        }
        EquipAllTipGo.SetActiveEx(mRoles.Count <= 0);
        Grid.gameObject.SetActiveEx(mRoles.Count > 0);
        if (mRoles.Count > 0)
        {
            Grid.Reload();
        }
    }

    public Vector2 OnCellSizeGet(TableViewController table, int index)
    {
        return RoleIcon.CellSize;
    }

    public int OnCellCountGet(TableViewController table)
    {
        return mRoles.Count;
    }

    /// <summary>
    /// Cells are cast to MemoryRoleIcon, and cell.Index maps straight into mRoles.
    /// </summary>
    public void OnCellUpdate(TableViewController table, TableViewCell cell)
    {
        (cell as MemoryRoleIcon).SetRole(mRoles[cell.Index]);
    }

    public void OnCellClick(TableViewController table, TableViewCell cell)
    {

    }

    public void OnCellLongTouch(TableViewController table, TableViewCell cell)
    {
    }

    /// <summary>
    /// A zero _Rest blocks the request. _model selects the store request; otherwise the mystery
    /// shop request receives the item model itself.
    /// </summary>
    public void OnClikBuy()
    {
        if (this._Rest == 0) return;
        
        if (_model != null)
        {
            StoreRequest.StoreBuy(_model.id, _buyCount);
        }
        else
        {
            MysteryShopRequest.BuyItem(_shopItemModel, _buyCount);
        }
    }
    /// <summary>
    /// Store-side counterpart of __mystery_Buy. A recorded trump result takes over first. Otherwise
    /// a memory reward closes the dialog and switches to its AVG scene with the StoreToAvg state,
    /// and any other reward shows text 10200020 and closes.
    /// </summary>
    void __Store_BuyGoods()
    {
        if (OpenBuyTrumpResultView()) return;
        if (memoryConfig != null) {
            OnCloseClick();
            NavigateController.SwitchState = SceneSwitchState.StoreToAvg;
            YLAVGView.SwitchToAVG(memoryConfig.call_memory);
        }
        else {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200020));
            OnCloseClick();
        }
    }

    /// <summary>
    /// Returns true and closes the dialog whenever a trump result code was recorded. Code 1 queues
    /// the result view with the full count. Code 0 queues it with one less, so buying 3 shows 2,
    /// and buying 1 queues nothing.
    /// </summary>
    private bool OpenBuyTrumpResultView()
    {
        if (this._buyTrumpResult > -1)
        {
            this.OnCloseClick();
            if (this._buyTrumpResult == 0)
            {
                //兑换成有数量的结果
                if (this._buyCount > 1)
                {
                    ViewSequence.I.AddView<BuyTrumpResultView>(ViewHideType.None, delegate (object ret)
                    {
                        BuyTrumpResultView view = ret as BuyTrumpResultView;
                        if (_model != null)
                        {
                            view.SetModel(_model, this._buyCount - 1);
                        }
                        else
                        {
                            view.SetModel(_shopItemModel, this._buyCount - 1);
                        }
                    });
                }
            }
            else if (this._buyTrumpResult == 1) //显示兑换未拥有的宝具转成觉醒道具
            {
                ViewSequence.I.AddView<BuyTrumpResultView>(ViewHideType.None, delegate (object ret)
                {
                    BuyTrumpResultView view = ret as BuyTrumpResultView;
                    if (_model != null)
                    {
                        view.SetModel(_model, this._buyCount);
                    }
                    else
                    {
                        view.SetModel(_shopItemModel, this._buyCount);
                    }
                });
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Mystery shop counterpart of __Store_BuyGoods. It differs only in setting the
    /// MysteryShopToAvg switch state.
    /// </summary>
    void __mystery_Buy()
    {
        if (OpenBuyTrumpResultView()) return;

        if (memoryConfig != null)
        {
            OnCloseClick();
            NavigateController.SwitchState = SceneSwitchState.MysteryShopToAvg;
            YLAVGView.SwitchToAVG(memoryConfig.call_memory);
        } else
        {
            TextChangedView.AddChangedAndShow(TextConfig.Tr(10200020));
            OnCloseClick();
        }
    }

    void __mystery_Close()
    {
        OnCloseClick();
    }

    /// <summary>
    /// Ignores its argument and reparses CountInput.text instead. Unparsable text yields 0, which
    /// is then clamped to 1.
    /// </summary>
    public void InputChange(string count)
    {
        int.TryParse(CountInput.text, out _buyCount);
        if (_buyCount < 1)
        {
            _buyCount = 1;
            CountInput.text = _buyCount.ToString();
            return;
        }
        // A positive _Rest caps the count, e.g. _Rest 5 and input 8 become 5. Otherwise the cap is
        // MaxBuyCount. Each clamp rewrites CountInput.text and returns early, so the cost labels
        // are refreshed only on the path that needs no clamp.
        if (_Rest > 0)
        {
            if (_buyCount > _Rest)
            {
                _buyCount = _Rest;
                CountInput.text = _buyCount.ToString();
                return;
            }
        }
        else
        {
            if (_buyCount > MaxBuyCount)
            {
                _buyCount = MaxBuyCount;
                CountInput.text = _buyCount.ToString();
                return;
            }
        }
        // Takes the cost from the mystery item when no store model is set.
        CRUnit used = (_model == null ? _shopItemModel.cost.Unit : _model.Config.Cost.Unit);
        int usedNum = used.num * _buyCount;
        long haveNum = used.GetMax();
        Used.text = usedNum.ToString();
        Have.text = haveNum.ToString();
        BtnOk.SetEnabled(_Rest != 0 && haveNum >= usedNum);
    }

    /// <summary>
    /// Upper bound on the count when _Rest gives none.
    /// </summary>
    const int MaxBuyCount = 1000;
    /// <summary>
    /// Quantity to buy, starting at 1. The setters, InputChange, OnClikBuy and the result view all
    /// read it.
    /// </summary>
    int _buyCount = 1;
    /// <summary>
    /// Steps the count without a bounds check. The range rules live only in InputChange.
    /// </summary>
    public void OnLeftClick()
    {
        _buyCount--;
        CountInput.text = _buyCount.ToString();
    }
    public void OnRightClick()
    {
        _buyCount++;
        CountInput.text = _buyCount.ToString();
    }
     
    /// <summary>
    /// Pop-in effect: the dialog scales to 1.1 over 0.1 s, then back to 1 over 0.08 s.
    /// </summary>
    public void OnViewOpenBegan()
    {
        AniTrans.DOScale(Vector3.one * 1.1f, 0.1f).OnComplete(() =>
        {
            AniTrans.DOScale(Vector3.one, 0.08f);
        });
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

/// <summary>
/// Shows a purchased trump next to its role's decompose item, with the item amount multiplied by
/// the count it is given. Clicking either icon opens the matching info view.
/// </summary>
public class BuyTrumpResultView : ViewController
{
    public TrumpIconNew trumpIcon;
    public ItemIconNew itemIcon;

    private TrumpConfig trumpConfig;
    private CRUnit itemUnit;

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

    /// <summary>
    /// Finds the trump from the store reward, then takes the role's Decompose unit through
    /// CRUnit.CopyUnit and multiplies its num by count. For example, 10 per unit with count 2 shows
    /// 20.
    /// </summary>
    public void SetModel(StoreModel model, int count)
    {
        this.trumpConfig = ConfigModel<TrumpConfig>.Get(model.Config.Reward.Unit.id);
        RoleModel roleModel = UserModel<RoleModel, RoleConfig>.Get(trumpConfig.role_id);

        this.trumpIcon.SetNormalFrame(this.trumpConfig);

        this.itemUnit = CRUnit.CopyUnit(ConfigModel<RoleConfig>.Get(trumpConfig.role_id).Decompose.Unit);
        this.itemUnit.num = this.itemUnit.num * count;
        this.itemIcon.SetCrUnit(this.itemUnit);
    }

    /// <summary>
    /// Same steps as the StoreModel overload, but the trump id comes from the mystery item's
    /// reward.
    /// </summary>
    public void SetModel(ShopItemModel model, int count)
    {
        this.trumpConfig = ConfigModel<TrumpConfig>.Get(model.reward.Unit.id);
        RoleModel roleModel = UserModel<RoleModel, RoleConfig>.Get(trumpConfig.role_id);

        this.trumpIcon.SetNormalFrame(this.trumpConfig);

        this.itemUnit = CRUnit.CopyUnit(ConfigModel<RoleConfig>.Get(trumpConfig.role_id).Decompose.Unit);
        this.itemUnit.num = this.itemUnit.num * count;
        this.itemIcon.SetCrUnit(this.itemUnit);
    }

    void OnClickTrumpIconNew(TrumpIconNew cell)
    {
        CommonInfoViewHelper.OpenTrumpInfoView(trumpConfig);
    }

    /// <summary>
    /// itemUnit holds the scaled amount, so the prop info view opens with that same unit.
    /// </summary>
    void OnClickItemIconNew(ItemIconNew cell)
    {
        CommonInfoViewHelper.OpenPropInfoView(this.itemUnit);
    }
}
