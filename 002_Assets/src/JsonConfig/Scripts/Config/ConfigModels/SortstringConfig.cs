/*
 * Looks up lists of sort labels keyed by SortType value.
 */
using LitJson;
using System.Collections.Generic;

public class SortstringConfig : ConfigModel<SortstringConfig>
{
    /// <summary>
    /// 编号
    /// </summary>
    public int sort_id;
    /// <summary>
    /// 排序列表文本
    /// </summary>
    public List<string> Des;

    public override void OnLoadJsonEnded()
    {
        base.OnLoadJsonEnded();
    }

    public static string[] GetStrings(SortType type)
    {
        // Returns a fresh array copy of Des on each call, or null when the type has no row.
        if (ConfigModel<SortstringConfig>.Datas.ContainsKey((int)type))
            return ConfigModel<SortstringConfig>.Datas[(int)type].Des.ToArray();
        return null;
    }

    public static string GetString(SortType type, int index)
    {
        var arr = GetStrings(type);
        // A missing type, or an index outside 0 to length − 1, gives an empty string.
        if(arr != null && index >= 0 && index < arr.Length)
            return arr[index];
        return string.Empty;
    }
}
