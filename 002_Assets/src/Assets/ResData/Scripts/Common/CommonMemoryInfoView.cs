/*
 * Fills a dialog with one memory's frame, icon, rarity, name and description, and shows the owned
 * marker when the user holds that memory. The id and model overloads resolve a MemoryConfig and
 * forward it to the config overload.
 */
using UnityEngine;

/// <summary>
/// 召唤石（回忆）查看页面
/// </summary>
public class CommonMemoryInfoView : ViewController
{
    public UIImage Frame;
    public UIImage Icon;
    public UIImage Rarity;
    public UIText Name;
    public UIText DesText;
    public GameObject OwnedGo;
    private MemoryConfig _config;

    public override ViewQueue MyViewQueue
    {
        get { return ViewQueue.DialogView; }
    }

    public override AidViewType MyAidType
    {
        get { return AidViewType.None; }
    }

    public void SetInfo(int memory_id)
    {
        SetInfo(ConfigModel<MemoryConfig>.Get(memory_id, true));
    }

    public void SetInfo(MemoryModel model)
    {
        // model must not be null, since its Config is read directly.
        SetInfo(model.Config);
    }

    /// <summary>
    /// 设置通用信息
    /// </summary>
    /// <param name="config">回忆配置</param>
    public void SetInfo(MemoryConfig config)
    {
        _config = config;
        // With a null config, _config is cleared, but the widgets keep whatever they showed
        // before.
        if (config == null)
        {
            return;
        }
        Frame.spriteInfo = config.GetMemoryFrame();
        Icon.spriteInfo = config.GetIcon();
        Rarity.spriteInfo = config.GetRarityIcon();
        Name.text = config.name;
        DesText.text = config.description;
        // Ownership is looked up by memory_id in the user's memory list each time the dialog is
        // filled.
        OwnedGo.SetActiveEx(UserModel<MemoryModel, MemoryConfig>.Get(config.memory_id) != null);
    }
}
