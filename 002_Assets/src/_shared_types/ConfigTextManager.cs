/*
 * Builds, on first use of the class, a table from integer ids to fixed texts read from a JSON
 * object, each value run through localization; a null or non-object result leaves the table empty.
 */
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 配置里用到的固定文本: Config/config_text.json 为 { "345": "合作技能", ... }
/// </summary>
public class ConfigTextManager
{
    public class Entry
    {
        public int k;
        public string v;
    }

    public const string ConfigFile = "Config/config_text.json";

    public static Dictionary<int, Entry> entryMap = Load();

    private static Dictionary<int, Entry> Load()
    {
        Dictionary<int, Entry> map = new Dictionary<int, Entry>();
        JsonData json = Loader.GetJsonData(ConfigFile, true);
        if (json != null && json.IsObject)
        {
            foreach (string key in json.Keys)
            {
                Entry entry = new Entry();
                // A key that is not an integer makes int.Parse throw, so the table fails to build.
                entry.k = int.Parse(key);
                entry.v = LocalizationMgr.I.GetLanguage(json[key].ToString());
                map[entry.k] = entry;
            }
        }
        return map;
    }
}
