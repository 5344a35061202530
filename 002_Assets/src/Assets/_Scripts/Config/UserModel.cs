/*
 * Generic base for player data records keyed by a string id, each tied to a row of the config
 * table TConfig through config_id. Static state is shared per TModel: the Datas dictionary, a
 * cached list that is rebuilt when _dataChanged is set or the counts differ, and a single instance
 * created on first use. Server JSON enters through LoadFromJsonList or UpdateFromJsonList, which
 * send each row to Update: a new id is created with updateSimple then updateExtra, and an existing
 * id gets only updateExtra. Subclasses override those two hooks and use the UpdateValue helpers,
 * which copy a field only when the JSON holds a scalar.
 */
using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 玩家数据模型基类: 以 id 为键保存服务器下发的数据, 对应配置表 TConfig 的一行
/// </summary>
public class UserModel<TModel, TConfig>
    where TModel : UserModel<TModel, TConfig>, new()
    where TConfig : ConfigModel<TConfig>, new()
{
    /// <summary>
    /// Static fields of a generic class exist once per closed type, so each TModel has its own
    /// dictionary, cache and single instance.
    /// </summary>
    public static Dictionary<string, TModel> Datas = new Dictionary<string, TModel>();

    /// <summary>
    /// Datas 改动后置 true, List() 的缓存随之重建
    /// </summary>
    protected static bool _dataChanged = true;

    private static List<TModel> _list = new List<TModel>();

    private static TModel _user;

    public string id;
    public int config_id;

    private TConfig _config;

    public TConfig Config
    {
        get
        {
            // Looked up on first use. A config_id of 0 means no config and returns null, and a
            // failed lookup is tried again on the next get.
            if (_config == null && config_id != 0)
            {
                _config = ConfigModel<TConfig>.Get(config_id, true);
            }
            return _config;
        }
        set { _config = value; }
    }

    /// <summary>
    /// 只有一份的数据 (如引导)
    /// </summary>
    public static TModel User
    {
        get
        {
            if (_user == null)
            {
                _user = new TModel();
            }
            return _user;
        }
    }

    public static void ClearInstance()
    {
        _user = null;
    }

    public static TModel Get(string id)
    {
        TModel model;
        // A null id returns null before it reaches TryGetValue, which would throw on a null key.
        if (id != null && Datas.TryGetValue(id, out model))
        {
            return model;
        }
        return null;
    }

    public static TModel Get(int id)
    {
        return Get(id.ToString());
    }

    public static void Delete(string id)
    {
        if (Datas.Remove(id))
        {
            _dataChanged = true;
        }
    }

    public static int Count()
    {
        return Datas.Count;
    }

    public static TModel First()
    {
        // Returns whichever entry the dictionary enumerates first. Dictionary order is not
        // guaranteed, so this is not necessarily the first inserted or the lowest id.
        foreach (TModel model in Datas.Values)
        {
            return model;
        }
        return null;
    }

    /// <summary>
    /// cache 为 true 时返回共用的缓存列表, 否则返回新列表
    /// </summary>
    public static List<TModel> List(bool cache = true)
    {
        if (!cache)
        {
            return new List<TModel>(Datas.Values);
        }
        // The count check also catches additions or removals made directly on the public Datas.
        // Every caller of the cached list shares one instance, which is rebuilt in place.
        if (_dataChanged || _list.Count != Datas.Count)
        {
            _list.Clear();
            _list.AddRange(Datas.Values);
            _dataChanged = false;
        }
        return _list;
    }

    public static List<TModel> ListWith(Predicate<TModel> match)
    {
        List<TModel> list = new List<TModel>();
        foreach (TModel model in Datas.Values)
        {
            if (match(model))
            {
                list.Add(model);
            }
        }
        return list;
    }

    /// <summary>
    /// 清空后按服务器列表重建
    /// </summary>
    public static void LoadFromJsonList(JsonData json, string key = null)
    {
        // Clearing first drops ids that are missing from the new list, whereas UpdateFromJsonList
        // only adds or updates.
        Datas.Clear();
        _dataChanged = true;
        UpdateFromJsonList(json, key);
    }

    /// <summary>
    /// 按服务器列表更新, 没有的新建: 列表为数组或以 id 为键的对象, 每行的 id 取 key 字段 (没有时取对象的键);
    /// updated 不为空时收集本次更新的模型
    /// </summary>
    public static void UpdateFromJsonList(JsonData json, string key = null, List<TModel> updated = null)
    {
        if (json == null)
        {
            return;
        }
        int count = Datas.Count;
        UpdateRows(json, key, updated);
        // New rows are detected by the dictionary growing: 5 entries before and 6 after sends the
        // type name followed by "Add". Updates to existing rows alone send nothing.
        if (Datas.Count > count)
        {
            // 新建了模型: 通知界面 (如 MainScene.__RoleModelAdd)
            Notification.SendEvent(Notification.SendType.OnlyActived, typeof(TModel).Name + "Add");
        }
    }

    private static void UpdateRows(JsonData json, string key, List<TModel> updated)
    {
        if (json.IsArray)
        {
            for (int i = 0; i < json.Count; i++)
            {
                JsonData row = json[i];
                // Array rows need the id field, which is key or "id" by default; a row that is not
                // an object or lacks that field is skipped.
                string rowKey = key ?? "id";
                if (row != null && row.IsObject && row.ContainsKey(rowKey))
                {
                    Collect(Update(row[rowKey].ToString(), row), updated);
                }
            }
        }
        else if (json.IsObject)
        {
            foreach (string name in new List<string>(json.Keys))
            {
                JsonData row = json[name];
                if (row == null || !row.IsObject)
                {
                    continue;
                }
                // Object rows use the key field when it is given and present, otherwise the
                // property name; for example {"7": {...}} yields id "7".
                string rowId = key != null && row.ContainsKey(key) ? row[key].ToString() : name;
                Collect(Update(rowId, row), updated);
            }
        }
    }

    /// <summary>
    /// 以 id 为键的对象 { "id": {...}, ... }
    /// </summary>
    public static void UpdateFromJsonObject(JsonData json, List<TModel> updated = null)
    {
        UpdateFromJsonList(json, null, updated);
    }

    private static void Collect(TModel model, List<TModel> updated)
    {
        if (updated != null)
        {
            updated.Add(model);
        }
    }

    private static TModel Update(string rowId, JsonData json)
    {
        TModel model = Get(rowId);
        if (model == null)
        {
            return Create(rowId, json);
        }
        // An existing model gets only updateExtra, because updateSimple runs once, at creation.
        model.updateExtra(json);
        _dataChanged = true;
        return model;
    }

    public static TModel Create(JsonData json, string key)
    {
        return Create(json[key].ToString(), json);
    }

    private static TModel Create(string rowId, JsonData json)
    {
        TModel model = new TModel();
        model.id = rowId;
        model.updateSimple(json);
        model.updateExtra(json);
        // The model is stored only after both hooks have run, and an existing entry under the same
        // id is overwritten.
        Datas[rowId] = model;
        _dataChanged = true;
        return model;
    }

    /// <summary>
    /// 新建时调用一次: 子类先设 config_id
    /// </summary>
    public virtual void updateSimple(JsonData json)
    {
        // Drops any cached config and looks it up again from the current config_id; if config_id
        // is still 0, the config stays null until the Config getter finds an id.
        _config = null;
        if (config_id != 0)
        {
            _config = ConfigModel<TConfig>.Get(config_id, true);
        }
    }

    /// <summary>
    /// 每次服务器数据更新时调用
    /// </summary>
    public virtual void updateExtra(JsonData json)
    {
    }

    private static bool Has(JsonData json)
    {
        // Only scalar values count, so null, arrays and objects leave the target field unchanged.
        return json != null && !json.IsArray && !json.IsObject;
    }

    private static double Number(JsonData json)
    {
        // Converts by JSON kind: booleans become 1 or 0, and strings are parsed with the invariant
        // culture. An unparsable string gives 0, since TryParse sets the output to 0 on failure.
        // For example, "3.5" gives 3.5, which the int overload truncates to 3.
        if (json.IsInt) return (int)json;
        if (json.IsLong) return (long)json;
        if (json.IsDouble) return (double)json;
        if (json.IsBoolean) return (bool)json ? 1 : 0;
        double d;
        double.TryParse(json.ToString(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d);
        return d;
    }

    protected void UpdateValue(ref int value, JsonData json)
    {
        if (Has(json)) value = (int)Number(json);
    }

    protected void UpdateValue(ref long value, JsonData json)
    {
        if (Has(json)) value = (long)Number(json);
    }

    protected void UpdateValue(ref float value, JsonData json)
    {
        if (Has(json)) value = (float)Number(json);
    }

    protected void UpdateValue(ref bool value, JsonData json)
    {
        if (Has(json)) value = Number(json) != 0;
    }

    protected void UpdateValue(ref string value, JsonData json)
    {
        if (Has(json)) value = json.ToString();
    }

    protected void UpdateValue(ref List<int> value, JsonData json)
    {
        // Unlike the scalar overloads, this one accepts an array or object and replaces the list
        // contents, so value must already be a list. Each element goes through Number, so ["1",
        // 2.9] becomes [1, 2].
        if (json == null || !(json.IsArray || json.IsObject))
        {
            return;
        }
        value.Clear();
        for (int i = 0; i < json.Count; i++)
        {
            value.Add((int)Number(json[i]));
        }
    }
}
