/// <summary>
///	 文本配置  ClassName: TextConfig
/// </summary>
public partial class TextConfig : ConfigModel<TextConfig>
{   
	public int ID;
	public string description;
	public string reason;

    /// <summary>
    /// Returns the row's description, or an empty string when the ID has no row.
    /// </summary>
    public static string Tr(int id)
    {
        TextConfig config = Get(id);
        return config != null ? config.description : string.Empty;
    }

    public static string Tr(int id, params object[] paras)
    {
        TextConfig config = Get(id);
        // description serves as a string.Format template; for example "{0} left" with 3 gives "3
        // left".
        return config != null ? string.Format(config.description, paras) : string.Empty;
    }
}
public partial class TextConfig : ConfigModel<TextConfig>
{

}
