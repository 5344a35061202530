/*
 * Update screen that shows a browsable gallery of character cards while asset updating runs
 * elsewhere. Start fills the gallery from a config file, then triggers the update logic; each
 * frame, Update polls the shared AssetUpdateHelper state and mirrors its stage text and progress
 * onto the bar and info text. When the state reads Finished, it saves the client data, loads the
 * version file, manifest, sprite info, localization and hotfix assembly, fills the bar and hands
 * off to the finished logic.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpdateView : ViewController
{
    #region 对外属性

    //提示更新的内容
    public UIText Info;
    public UIText PathTip;

    /// <summary>
    /// 更新进度条
    /// </summary>
    public VELDEBEXMaskSlider UpdateProcess;
    public UIImage RoleIcon;
    public UIText RoleName;
    public UIText CVName;
    public UIText Introduce;

    #endregion

    #region 对内属性

    /// <summary>
    /// Index into mConfigs of the card being shown; the arrow handlers wrap it around both ends.
    /// </summary>
    private int mRoleIndex;
    /// <summary>
    /// Holds only configs with update_show equal to 1; when empty, RoleIcon is not activated.
    /// </summary>
    private List<RoleCharaGalleryConfig> mConfigs = new List<RoleCharaGalleryConfig>();
    #endregion
    #region 生命周期

    public UpdateView()
    {
    }

    public override ViewQueue MyViewQueue => ViewQueue.MasterView;

    public override AidViewType MyAidType => AidViewType.None;

    void Start()
    {
        Initialize();
        CheckClientVersion();
    }

    /// <summary>
    /// 初始化
    /// </summary>
    private void Initialize()
    {
        ShowRoleCharaGallery();
        //隐藏进度条, 显示进度描述文字
        UpdateProcess.gameObject.SetActiveEx(false);
        UpdateProcess.SetFillAmount(0f);
        PathTip.SetText(LocalizationMgr.I.GetLocalText(21));
    }

    /// <summary>
    /// 检查客户端资源或目录状态
    /// </summary>
    public void CheckClientVersion()
    {
        UpdateProcess.gameObject.SetActiveEx(true);
        PathTip.SetText(LocalizationMgr.I.GetLocalText(21));
        AlertHelper.ExecuteAssetUpdateLogic();
    }

    void Update()
    {
        //更新完成
        if (AssetUpdateHelper.UpdateState == AssetUpdateState.Finished)
        {
            AssetUpdateFinished();
        }

        //显示文字资源的拷贝进度
        if (AssetUpdateHelper.UpdateState != AssetUpdateState.None)
        {
            // The stage text comes from the enum's description, so any stage other than None is
            // shown.
            PathTip.SetText((AssetUpdateHelper.UpdateState).GetDescription());
        }

        //将Streaming中的资源拷贝到本地资源路径
        if (AssetUpdateHelper.UpdateState == AssetUpdateState.CopyStreaming2Presistent)
        {
            UpdateProcess.gameObject.SetActiveEx(true);
            Info.SetText(AssetUpdateHelper.CopyStreaming2PresistentProgressDescribe);
            UpdateProcess.SetFillAmount(AssetUpdateHelper.CopyStreaming2PresistentProgress);
        }

        //下载资源文件
        if (AssetUpdateHelper.NeedUpdateLocalVersionFile)
        {
            // This check does not look at UpdateState, so it can overwrite the copy or config text
            // set above in the same frame.
            UpdateProcess.gameObject.SetActiveEx(true);
            Info.SetText(AssetUpdateHelper.AssetUpdateProgressDes);
            UpdateProcess.SetFillAmount(AssetUpdateHelper.AssetUpdateProgress);
        }

        //加载配置表
        if (AssetUpdateHelper.UpdateState == AssetUpdateState.LoadConfigs)
        {
            UpdateProcess.gameObject.SetActiveEx(true);
            Info.SetText(AssetUpdateHelper.LoadConfigProgressDescribe);
            UpdateProcess.SetFillAmount(AssetUpdateHelper.LoadConfigProgress);
        }

        //没有网络一直显示这句话
        if (!DownloadMgr.I.CheckNetworkActive())
        {
            // Checked last, so the no-network text wins over any progress text written earlier in
            // this frame.
            Info.SetText(LocalizationMgr.I.GetLocalText(3005));
        }
    }

    /// <summary>
    /// 资源更新结束, 接下来加载config等
    /// </summary>
    public void AssetUpdateFinished()
    {
        UpdateModel.Client.Save();

        ViewPath.Init();
        FileVersionMgr.I.LoadCurrentVersionFile();
        AssetBundleLoadMgr.I.LoadMainfest();
        AtlasLoadMgr.I.LoadSpriteInfo();
        LocalizationMgr.I.LoadLocalizationConfig();
        HotfixHelp.I.LoadHotFixAssembly();

        //进度条满格
        UpdateProcess.SetFillAmount(1f);
        // The hand-off runs only after every loader above has been called and the bar is full.
        AlertHelper.ExecuteAssetUpdateFinishedLogic();
    }

    #endregion

    #region 其它

    /// <summary>
    /// 显示角色横幅信息
    /// </summary>
    private void ShowRoleCharaGallery()
    {
        PreLoadConfig();
        if (mConfigs.Count > 0)
        {
            RoleIcon.gameObject.SetActiveEx(true);
            UpdateRoleCharaGallery();
        }
    }

    /// <summary>
    /// 预加载配置表, 显示背景图与角色配音信息
    /// </summary>
    private void PreLoadConfig()
    {
        var json = Loader.GetBytes("Config/BGLoadingConfig.txt", false);
        ConfigModel<RoleCharaGalleryConfig>.Reset();
        ConfigModel<RoleCharaGalleryConfig>.LoadFromJson(json);
        // Keeps rows with update_show equal to 1 in the order Values enumerates them; mConfigs is
        // appended to, not cleared.
        foreach (RoleCharaGalleryConfig config in ConfigModel<RoleCharaGalleryConfig>.Datas.Values)
        {
            // push in list
            if (config.update_show == 1)
            {
                mConfigs.Add(config);
            }
        }
    }

    /// <summary>
    /// 更新界面显示, 基于配置表
    /// </summary>
    private void UpdateRoleCharaGallery()
    {
        // mRoleIndex must lie in 0..mConfigs.Count-1; it starts at 0, the first kept config.
        RoleCharaGalleryConfig config = mConfigs[mRoleIndex];
        // The sprite key is the folder prefix plus the picture id, e.g. id 3 gives "BG_Loading/3".
        RoleIcon.spriteInfo = Loader.GetSpriteInfo("BG_Loading/" + config.update_picture_ID);
        RoleName.text = config.role_name;
        CVName.text = "CV：" + config.cv;
        Introduce.text = config.synopsis;
    }

    // 左箭头按键
    public void LeftArrowClick()
    {
        // Wraps backwards: with 4 cards, index 0 goes to 3.
        if (mRoleIndex > 0)
        {
            mRoleIndex--;
        }
        else
        {
            mRoleIndex = mConfigs.Count - 1;
        }

        UpdateRoleCharaGallery();
    }

    // 右箭头按键
    public void RightArrowClick()
    {
        // Wraps forwards: with 4 cards, index 3 goes back to 0.
        if (mRoleIndex < mConfigs.Count - 1)
        {
            mRoleIndex++;
        }
        else
        {
            mRoleIndex = 0;
        }

        UpdateRoleCharaGallery();
    }
    #endregion
}
