/*
 * Loads a flat key-to-text table from a JSON file once, on first access to the singleton, and
 * translates text through it. Keys are either hash keys built by Localization or numeric ids. A
 * missing entry falls back to the key itself, so untranslated text shows its key. GetLanguage
 * scans a string for every #$...$# span and replaces each one through GetLanguageSingle.
 */
using System.Collections.Generic;
using System.Text;
using LitJson;

/// <summary>
/// 多语言文本: Config/localization.json 为 { "#$xxxxxxxx$#": "文本", "21": "包内文本", ... }
/// </summary>
public class LocalizationMgr
{
    public const string ConfigFile = "Config/localization.json";

    private static LocalizationMgr _instance;

    private Dictionary<string, string> _texts = new Dictionary<string, string>();

    public static LocalizationMgr I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new LocalizationMgr();
                _instance.LoadLocalizationConfig();
            }
            return _instance;
        }
    }

    public void LoadLocalizationConfig()
    {
        // Clears first, so a reload replaces the table. A missing or non-object file leaves the
        // table empty instead of failing.
        _texts.Clear();
        JsonData json = Loader.GetJsonData(ConfigFile, true);
        if (json == null || !json.IsObject)
        {
            return;
        }
        foreach (string key in json.Keys)
        {
            // A JSON null becomes an empty string, and other values keep their JsonData ToString
            // form.
            _texts[key] = json[key] == null ? string.Empty : json[key].ToString();
        }
    }

    /// <summary>
    /// 包内的固定文本 (更新界面等配置表未加载时使用)
    /// </summary>
    public string GetLocalText(int id)
    {
        string text;
        // An unknown id returns the id itself as text, so 21 without an entry shows "21".
        return _texts.TryGetValue(id.ToString(), out text) ? text : id.ToString();
    }

    /// <summary>
    /// 整段文本就是一个键时翻译它
    /// </summary>
    public string GetLanguageSingle(string key)
    {
        if (string.IsNullOrEmpty(key))
        {
            return key;
        }
        string text;
        return _texts.TryGetValue(key, out text) ? text : key;
    }

    /// <summary>
    /// 翻译文本中所有 #$...$# 键
    /// </summary>
    public string GetLanguage(string content)
    {
        // Text without any opening marker is returned as is, without building a new string.
        if (string.IsNullOrEmpty(content) || content.IndexOf(Localization.KeyBegin) < 0)
        {
            return content;
        }
        StringBuilder sb = new StringBuilder();
        int pos = 0;
        while (pos < content.Length)
        {
            int begin = content.IndexOf(Localization.KeyBegin, pos);
            // The closing marker is searched only after the opening marker. For example, "a
            // #$ab12cd34$# b" becomes "a ", then the translation, then " b".
            int end = begin < 0 ? -1 : content.IndexOf(Localization.KeyEnd, begin + Localization.KeyBegin.Length);
            // An opening marker with no closing one copies the rest of the text unchanged.
            if (begin < 0 || end < 0)
            {
                sb.Append(content, pos, content.Length - pos);
                break;
            }
            sb.Append(content, pos, begin - pos);
            string key = content.Substring(begin, end + Localization.KeyEnd.Length - begin);
            sb.Append(GetLanguageSingle(key));
            pos = end + Localization.KeyEnd.Length;
        }
        return sb.ToString();
    }
}
