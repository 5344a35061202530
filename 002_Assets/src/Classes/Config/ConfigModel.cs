/*
 * Each table type T keeps its own static Datas and User, because C# keeps static fields separate
 * for each closed generic type. LoadFromJson fills both from a JSON array and calls
 * OnLoadJsonEnded as each row is read. Every row then gets OnCheckLoadEnded after the whole table
 * is in, so those overrides can look up other rows.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 配置表的基类：每张表是 Resources/Config/表名.json 里的一个对象数组，
/// 每行的第一个字段是主键（Get(id)），只有一行的表用 User 取这一行。
/// </summary>
public class ConfigModel<T> where T : ConfigModel<T>
{
	public static Dictionary<int, T> Datas = new Dictionary<int, T>();

	private static T _user;

	/// <summary>
	/// 整张表只有一行时（如 game_config）的那一行
	/// </summary>
	public static T User
	{
		get { return _user; }
	}

	public static T Get(int id, bool noError = false)
	{
		T data;
		if (Datas.TryGetValue(id, out data))
		{
			return data;
		}
		if (!noError)
		{
			Debug.LogError(typeof(T).Name + " 没有找到配置: " + id);
		}
		return null;
	}

	public static int Count()
	{
		return Datas.Count;
	}

	public static void Reset()
	{
		Datas.Clear();
		_user = null;
	}

	/// <summary>
	/// 读取 Config/name 表；async 时在加载线程里调用，读取本身同步完成
	/// </summary>
	public static void LoadFromFile(string name, bool async = true)
	{
		TextAsset asset = Resources.Load<TextAsset>("Config/" + name);
		if (asset == null)
		{
			Debug.LogError("配置表不存在: " + name);
			return;
		}
		LoadFromJson(asset.text);
	}

	public static void LoadFromFileSync(string name)
	{
		LoadFromFile(name, false);
	}

	public static void LoadFromJson(string json)
	{
		JsonData rows = JsonMapper.ToObject(json);
		List<T> loaded = new List<T>();
		for (int i = 0; i < rows.Count; i++)
		{
			JsonData row = rows[i];
			T data = JsonMapper.ToObject<T>(row.ToJson());
			// Keyed by the row's first field, taken by position. A duplicate key replaces the
			// earlier row in Datas, but both rows still get their callbacks. Datas is not cleared
			// here, so loading twice merges the tables unless Reset runs first.
			Datas[(int)row[0]] = data;
			loaded.Add(data);
			data.OnLoadJsonEnded();
		}
		if (loaded.Count > 0)
		{
			// User is the first row; an empty array leaves the previous User in place.
			_user = loaded[0];
		}
		for (int i = 0; i < loaded.Count; i++)
		{
			loaded[i].OnCheckLoadEnded();
		}
	}

	/// <summary>
	/// 图鉴：已获得、新获得
	/// </summary>
	public bool IsGet;
	public bool IsNew;

	/// <summary>
	/// 一行读完
	/// </summary>
	public virtual void OnLoadJsonEnded() { }

	/// <summary>
	/// 整张表读完后，每行调用一次
	/// </summary>
	public virtual void OnCheckLoadEnded() { }
}
