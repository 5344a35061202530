/*
 * Holds a scene name, a view name, string values and a guide. Enter passes this object to
 * NavigateController.JumpTo with true.
 */
using System.Collections.Generic;

/// <summary>
/// 跳转：到某场景的某界面，values 为界面的参数
/// </summary>
public class JumpUnit
{
    public string scenename;
    public string viewname;
    public List<string> values = new List<string>();
    public GuideConfig guide;

    public void Enter()
    {
        NavigateController.JumpTo(this, true);
    }
}
