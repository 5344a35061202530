/*
 * Delegate types for callbacks that take no argument, an object, a GameObject prefab or JsonData.
 */
using LitJson;
using UnityEngine;

/// <summary>
/// 通用回调
/// </summary>
public delegate void Callback();

public delegate void Callback_Object(object ret);

public delegate void Callback_Prefab(GameObject prefab);

public delegate void Callback_JsonData(JsonData json);
