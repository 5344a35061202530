/*
 * Shows one icon item per distinct daily activity type, reusing a template item and cloning more
 * when needed. SetModel removes duplicate types, grows the item pool and shows only as many items
 * as there are types, then binds the models to items by position. Awake adds the template itself
 * as the first pooled item.
 */
using System.Collections.Generic;
using UnityEngine;

public class DailyActivityPage : MonoBehaviour
{
    public DailyActivityPageItem item;

    List<DailyActivityPageItem> _items = new List<DailyActivityPageItem>();
    Dictionary<int, DailyActivityModel> _types = new Dictionary<int, DailyActivityModel>();

    void Awake()
    {
        _items.Add(item);
    }

    public void SetModel(List<DailyActivityModel> models)
    {
        // When the page is inactive, the call is ignored and the old items stay until SetModel
        // runs again while the page is active.
        if (!gameObject.activeSelf)
        {
            return;
        }
        ResetData(models);
        CreateItem();
        UpdateItem();
    }

    void ResetData(List<DailyActivityModel> models)
    {
        _types.Clear();
        foreach (var m in models)
        {
            // The first model of each type is kept and later ones with the same type are dropped.
            if (!_types.ContainsKey(m.type))
            {
                _types.Add(m.type, m);
            }
        }
    }

    void CreateItem()
    {
        for (int i = _items.Count; i < _types.Count; i++)
        {
            var instance = Instantiate(item, transform, false);
            _items.Add(instance);
        }
        for (int i = 0; i < _items.Count; i++)
        {
            _items[i].SetActiveEx(i < _types.Count);
        }
    }

    void UpdateItem()
    {
        DailyActivityModel[] models = new DailyActivityModel[_types.Count];
        // The values are copied into an array so they can be indexed in step with _items.
        _types.Values.CopyTo(models, 0);
        for (int i = 0; i < models.Length; i++)
        {
            _items[i].SetModel(models[i]);
        }
    }
}
