using Object = System.Object;
using System;

/// <summary>
/// 节点位置
/// </summary>
public enum AidViewType
{
    /// <summary>
    /// 特殊情况, 不管理, 自己控制 (当前与None一致)
    /// </summary>
    Conflict,
    /// <summary>
    /// 什么都不管理, 也不管上一个界面的部分内容.
    /// </summary>
    None,
    /// <summary>
    /// 顶部
    /// </summary>
    Top,
    /// <summary>
    /// 左上角
    /// </summary>
    TopLeft,
    /// <summary>
    /// 顶部和左上角
    /// </summary>
    All,
}


/// <summary>
/// 对话框的类型, 用于创建时选择
/// </summary>
public enum AlertBtnType
{
    None,
    /// <summary>
    /// 仅确认
    /// </summary>
    Confirm,
    /// <summary>
    /// 确认和取消
    /// </summary>
    OkAndCancel,
    /// <summary>
    /// 前往和取消
    /// </summary>
    GoAndCancel,
    /// <summary>
    /// 确定和购买
    /// </summary>
    OkOrBuyAndCancel,
    Tip = 9,

}

/// <summary>
/// 对话框的回调, 用于外部传入, 亦用于内部.
/// </summary>
public delegate void AlertTrueCallback();

public enum AniType
{
    idle,
    idle2,
    weak,
    walk,
    run,
    hurt,
    death,
    attack,
    skill,
    win,
}

public enum AbsoluteItem
{
    /// <summary>
    /// 友情召唤劵(单抽)
    /// </summary>
    友情抽卡券_1 = 3500007,
    /// <summary>
    /// 友情召唤劵(十连)
    /// </summary>
    友情抽卡券_10 = 3500008,
    /// <summary>
    /// 信仰召唤劵(单抽)
    /// </summary>
    信仰抽卡券_1 = 3500009,
    /// <summary>
    /// 信仰召唤劵(十连)
    /// </summary>
    信仰抽卡券_10 = 3500010,
    体力 = 7,
    信仰 = 8,
    金币 = 9,
    妖魂 = 10,
    友情点 = 11,
    玩家经验 = 12,
    角色经验 = 13,
    好感度 = 14,
    心情值 = 15,
}

public enum AVGSpeedType
{
    Low,
    Common,
    Fast
}
