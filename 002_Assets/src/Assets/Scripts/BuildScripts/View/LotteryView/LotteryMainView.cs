using UnityEngine;

/// <summary>
/// 抽卡主界面: 显示所选卡池
/// </summary>
public class LotteryMainView : ViewController
{
    /// <summary>
    /// 当前卡池在 LotteryModel.LotteryList 中的序号
    /// </summary>
    public static int Index = 0;

    public UIText Name;
    public UIImage Bg;

    public override ViewQueue MyViewQueue { get { return ViewQueue.NeedCommonView; } }
    public override AidViewType MyAidType { get { return AidViewType.TopLeft; } }

    public LotteryModel Model { get; private set; }

    public void SetModel(int index)
    {
        if (index < 0 || index >= LotteryModel.LotteryList.Count)
        {
            return;
        }
        Index = index;
        Model = LotteryModel.LotteryList[index];
        Name.text = Model.name;
        Bg.spriteInfo = Model.Config.GetCellIcon();
    }
}
