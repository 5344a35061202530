/// <summary>
/// 多语言策划配置
/// </summary>
public class LanguageConfig : ConfigModel<LanguageConfig>
{
    /// <summary>
    /// Key and value pair read as one configured language entry.
    /// </summary>
    public int id;
    public string key;
    public string value;
    public string remark;
}
