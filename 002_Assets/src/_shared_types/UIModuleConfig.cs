/*
 * UI module config row. As each row finishes JSON loading, it is also stored by view_name in the
 * static _modules map. Lookups by view name return null for unknown names. The two background
 * helpers load the table synchronously when Datas is empty, then resolve a sprite name under
 * "BG_UI/".
 */
using System.Collections.Generic;

/// <summary>
///	 配置 ClassName: ModuleConfig
/// </summary>
public partial class UimoduleConfig : ConfigModel<UimoduleConfig>
{
	/// <summary>
    /// 界面ID
    /// </summary>
	public int ui_id;
	/// <summary>
    /// 所属场景
    /// </summary>
	public string scene_name;
	/// <summary>
    /// 包含界面字符
    /// </summary>
	public string view_name;
	/// <summary>
    /// 中文名
    /// </summary>
	public string chinese;
	/// <summary>
    /// 通用模块
    /// </summary>
	public string module_name;
    public string music_name;
    public string bg_name;       //BG
    public string guide_file;     //新手引导文件名称

    public static void Reset()
    {
        // Clears only the view-name map.
        _modules.Clear();
    }

    public override void OnLoadJsonEnded()
    {
        base.OnLoadJsonEnded();
        // A later row with the same view_name replaces the earlier one.
        _modules[view_name] = this;
    }

    public static string GetUIMusicName(string viewName)
    {
        if (_modules.ContainsKey(viewName))
            return _modules[viewName].music_name;
        return null;
    }

    public static UimoduleConfig GetConfigByViewName(string viewName)
    {
        if (_modules.ContainsKey(viewName))
        {
            return _modules[viewName];
        }
        return null;
    }

    public static string GetUIBgName(string viewName)
    {
        if (Datas.Count == 0)
        {
            LoadFromFileSync(ConfigConstDefine.uimodule);
        }
        // An unknown view or an empty bg_name uses "BG_UI/uibg_common", and "none" returns null.
        // Any other value maps to "BG_UI/" plus bg_name; for example "town" gives "BG_UI/town".
        if (!_modules.ContainsKey(viewName) || _modules[viewName].bg_name == string.Empty)
        {
            return "BG_UI/" + "uibg_common";
        }
        if (_modules[viewName].bg_name != "none")
        {
            //服务器资源
            return "BG_UI/" + _modules[viewName].bg_name;
        }
        return null;
    }

    public static void SetUIBg(UISpriteRenderer image, string viewName)
    {
        if (Datas.Count == 0)
        {
            LoadFromFileSync(ConfigConstDefine.uimodule);
        }
        if (!_modules.ContainsKey(viewName) || _modules[viewName].bg_name == string.Empty)
        {
            Loader.SetSpriteAsync(image, "BG_UI/" + "uibg_common");
        }
        else if (_modules[viewName].bg_name != "none")
        {
            //服务器资源
            Loader.SetSpriteAsync(image, "BG_UI/" + _modules[viewName].bg_name);
        }
        else
        {
            // For "none", the sprite is cleared instead of loading one.
            image.spriteInfo = null;
        }
        return;
    }

    public static Dictionary<string, UimoduleConfig> _modules = new Dictionary<string, UimoduleConfig>();
}
