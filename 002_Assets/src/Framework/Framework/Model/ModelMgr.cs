/*
 * Keeps one instance of each data model type in a single shared manager. GetModel creates and
 * initializes a model the first time its type is requested; CleanUp uninitializes all of them and
 * empties the cache.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 数据模型管理: 每种模型一份
/// </summary>
public class ModelMgr
{
    private static ModelMgr _instance;

    private Dictionary<Type, BaseDataModel> _models = new Dictionary<Type, BaseDataModel>();

    public static ModelMgr GetInstance()
    {
        if (_instance == null)
        {
            _instance = new ModelMgr();
        }
        return _instance;
    }

    public T GetModel<T>() where T : BaseDataModel, new()
    {
        BaseDataModel model;
        if (!_models.TryGetValue(typeof(T), out model))
        {
            model = new T();
            // The model is stored before Initialization, so if its Initialization asks for its own
            // type it gets this instance and not a second one.
            _models[typeof(T)] = model;
            model.Initialization();
        }
        return (T)model;
    }

    /// <summary>
    /// 清掉所有模型 (重新进入游戏时)
    /// </summary>
    public void CleanUp()
    {
        foreach (BaseDataModel model in _models.Values)
        {
            model.UnInitialization();
        }
        _models.Clear();
    }
}
