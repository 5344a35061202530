/*
 * Displays the player's resources and collection counts. Each RefreshUI rewrites every label from
 * PlayerModel, the friend data model and the UserModel collection counts. Friends, trumps and
 * equipment show as current/maximum, and roles as a bare count. The charge and share handlers only
 * write their own name to the log.
 */
using UnityEngine;

public class PlayerDataPage : ViewController {

    public UIText Gold;
    public UIText Soul;
    public UIText Faith;
    public UIText FreeFaith;

    public UIText FriendCount;
    public UIText RoleCount;
    public UIText TrumpCount;
    public UIText EquipCount;

    protected FriendDataModel mFriendDataModel;

    public override ViewQueue MyViewQueue { get { return ViewQueue.ViewPage; } }
    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    protected override void Awake()
    {
        base.Awake();
        // The friend model is fetched in Awake so it is ready before RefreshUI reads it.
        mFriendDataModel = ModelMgr.GetInstance().GetModel<FriendDataModel>();
    }

    public override void RefreshUI()
    {
        base.RefreshUI();
        UpdateData();
    }

    void UpdateData()
    {
        Gold.text = PlayerModel.gold.ToString();
        Soul.text = PlayerModel.soul.ToString();
        // A fixed marker string is appended after the faith amounts.
        Faith.text = PlayerModel.faith + "#$41cbe98d$#";
        FreeFaith.text = "+" + PlayerModel.faith_free + "#$41cb5192$#";

        FriendCount.text = mFriendDataModel.FollowCount + "/" + mFriendDataModel.FollowMaxNum;
        RoleCount.text = UserModel<RoleModel, RoleConfig>.Count().ToString();
        TrumpCount.text = UserModel<TrumpModel, TrumpConfig>.Count().ToString() + "/" + PlayerModel.trump_max;
        // The equipment count comes from the MemoryModel collection and is set against equip_max;
        // for example, 12 items with a maximum of 50 shows "12/50".
        EquipCount.text = UserModel<MemoryModel, MemoryConfig>.Count().ToString() + "/" + PlayerModel.equip_max;
    }

    public void DataCharge()
    {
        Utils.Log("DataCharge");
    }

    public void DataWeChatShare()
    {
        Utils.Log("DataWeChatShare");
    }

    public void DataSinaShare()
    {
        Utils.Log("DataSinaShare");
    }

    public void DataWeiboShare()
    {
        Utils.Log("DataWeiboShare");
    }
}
