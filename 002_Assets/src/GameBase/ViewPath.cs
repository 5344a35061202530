/*
 * Loads a table mapping view types to prefab paths from the game's view JSON file, and looks paths
 * up by view type name. Init must run before GetViewPath can find anything.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using UnityEngine.Networking;

/// <summary>
/// 管理 ViewType 与 view path之间的存储方式，目前方便 ViewController 初始化，只有list
/// </summary>
public class ViewPath
{
    static Dictionary<string, string> ViewPaths = new Dictionary<string, string>();

    public static void Init()
    {
        _isInit = true;
        if (ViewPaths.Count > 1)
        {
            ViewPaths.Clear();
        }
        var jd = Loader.GetJsonData(PathInfo.GameViewFile);
        var arr = jd.ToArray();
        foreach (var json in arr)
        {
            // When a view type appears twice, the first entry wins; later ones are logged as
            // warnings and skipped.
            if (ViewPaths.ContainsKey(json["viewtype"].ToString()))
            {
                Utils.LogWarning("SameViewName:" + json["viewtype"].ToString());
                continue;
            }
            ViewPaths.Add(json["viewtype"].ToString(), json["path"].ToString());
        }
    }

    

    public static string GetViewPath(string type)
    {
        // An unknown type logs an error and returns null, so callers must handle null.
        if (!ViewPaths.ContainsKey(type))
        {
            Utils.LogError("没有此类的预设："+type);
            return null;
        }
        return ViewPaths[type];
    }

    private static bool _isInit = false;
    
    
}
