/*
 * Parses a JSON object into a static map of drop configs keyed by integer id, so ParserData must
 * run before GetConfig can return anything.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;


public class DropModel
{
    private static Dictionary<int, DropConfig> _datas = new ();

    public static void ParserData(JsonData jd)
    {
        IDictionary<string, JsonData> jsonData = jd.ToObject();
        foreach (var item in jsonData)
        {
            int id = item.Key.ToInt();
            // Dictionary.Add throws on a duplicate id, so calling ParserData twice with the same
            // keys fails.
            _datas.Add(id, new DropConfig(item.Value));
        }
    }

    public static DropConfig GetConfig(int id)
    {
        if (_datas.ContainsKey(id))
        {
            return _datas[id];
        }
        // Unknown ids return null, so callers must check.
        return null;
    }


}
