/*
 * Gates modules behind a Condition and supplies the tip shown while a module is closed. Each row
 * indexes itself by module name on load, and the last row wins on a repeated name. CheckOpenState
 * treats any unlisted view, or the skip flag on AppBootStrap, as open.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class OpenModuleConfig : ConfigModel<OpenModuleConfig>
{
    public int id;
    public string module;
    public Condition Condition;
    public string tips;
    public string remark;

    private static Dictionary<string, OpenModuleConfig> AllDatas = new Dictionary<string, OpenModuleConfig>();

    public static void Reset()
    {
        AllDatas.Clear();
    }

    public static bool Check(int id)
    {
        // Looks up the row by numeric id and shows its tips in an alert when the condition fails.
        var config = OpenModuleConfig.Get(id);
        if (!config.Condition.CanEnter())
        {
            AlertHelper.Open(config.tips);
            return false;
        }
        return true;
    }

    public override void OnCheckLoadEnded()
    {
        base.OnCheckLoadEnded();
        AllDatas[this.module] = this;
    }

    public static bool CheckOpenState(string viewName)
    {
        if (AppBootStrap.Instance.SkipOpeningConditions)
        {
            return true;
        }
        if (AllDatas.ContainsKey(viewName))
        {
            return AllDatas[viewName].Condition.CanEnter();
        }
        else
        {
            return true;
        }
    }

    public static string GetOpenDes(string viewName)
    {
        if (AllDatas.ContainsKey(viewName))
        {
            return AllDatas[viewName].tips;
        }
        else
        {
            return "#$1e412d6e$#" + viewName;
        }
    }
}
