/// <summary>
/// 由 ModelMgr 管理的数据模型基类, 第一次取用时初始化
/// </summary>
public class BaseDataModel
{
    internal virtual void Initialization()
    {
    }

    internal virtual void UnInitialization()
    {
    }
}
