/// <summary>
/// 界面所在的层级, 决定打开时如何处理下面的界面
/// </summary>
public enum ViewQueue
{
    /// <summary>
    /// 独立的整页界面, 不需要通用头部
    /// </summary>
    MasterView,
    /// <summary>
    /// 整页界面, 盖住下面的界面
    /// </summary>
    ViewPage,
    /// <summary>
    /// 整页界面, 需要通用头部(CommonTop)
    /// </summary>
    NeedCommonView,
    /// <summary>
    /// 弹出框, 下面的界面保持显示
    /// </summary>
    DialogView,
}
