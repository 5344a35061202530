/// <summary>
/// 界面检查时当前要检查的界面
/// </summary>
public class GuideUIStruct
{
    public string ViewName;

    /// <summary>
    /// Each call makes a new instance with ViewName set to the given name.
    /// </summary>
    public static GuideUIStruct Get(string eventName)
    {
        return new GuideUIStruct { ViewName = eventName };
    }
}
