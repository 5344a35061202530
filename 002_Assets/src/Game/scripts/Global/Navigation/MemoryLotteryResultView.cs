/*
 * Shows one memory lottery result as a dialog. RefreshUI draws the memory whose id is first in
 * MemoryLotteryModel.resultIds, taking its frame, icon, rarity, name and description from its
 * MemoryConfig. The role coin block is shown only when MemoryLotteryModel.lotteryRoleCoin is zero
 * or more.
 */
using UnityEngine;

// 回忆抽取结果：抽到的回忆，重复时转换成的角色币
public class MemoryLotteryResultView : ViewController
{
    public UIImage Frame;
    public UIImage Icon;
    public UIImage Rarity;
    public UIText Name;
    public UIText DesText;
    public GameObject RoleCoinGo;
    public UIText RoleCoinText;

    public override ViewQueue MyViewQueue { get { return ViewQueue.DialogView; } }
    public override AidViewType MyAidType { get { return AidViewType.None; } }

    public override void RefreshUI()
    {
        base.RefreshUI();
        // With no results the method returns at once, so the widgets keep whatever they last
        // showed. Only index 0 is read, so later ids in the list are not drawn here.
        if (MemoryLotteryModel.resultIds.Count == 0)
        {
            return;
        }
        MemoryConfig config = ConfigModel<MemoryConfig>.Get(MemoryLotteryModel.resultIds[0]);
        Frame.spriteInfo = config.GetMemoryFrame();
        Icon.spriteInfo = config.GetIcon();
        Rarity.spriteInfo = config.GetRarityIcon();
        Name.text = config.name;
        DesText.text = config.description;
        // A value of 0 still shows the block with the text "0". Any negative value hides it and
        // clears the text.
        RoleCoinGo.SetActiveEx(MemoryLotteryModel.lotteryRoleCoin >= 0);
        RoleCoinText.text = MemoryLotteryModel.lotteryRoleCoin >= 0 ? MemoryLotteryModel.lotteryRoleCoin.ToString() : string.Empty;
    }
}
