/*
 * Broadcasts a message by reflection. Each send finds the MonoBehaviours in the scene, looks on
 * each one for a method with the given name and the same number of parameters, and invokes it with
 * the arguments. Exceptions thrown inside a receiver are logged, and the remaining receivers still
 * run. SendEvent is Send with the "__" prefix added to the name.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>
/// 消息通知: 在场景的脚本上调用同名方法 (参数个数相符者)
/// Send 调用名为 name 的方法, SendEvent 调用名为 __name 的方法
/// </summary>
public class Notification
{
    public enum SendType
    {
        /// <summary>
        /// 只通知激活的对象
        /// </summary>
        OnlyActived,
        /// <summary>
        /// 未激活的对象也通知
        /// </summary>
        Always,
    }

    public const string EventPrefix = "__";

    public static void Send(SendType type, string name, params object[] args)
    {
        // The bool argument is includeInactive, so objects on inactive GameObjects are included
        // only for Always.
        MonoBehaviour[] behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour>(type == SendType.Always);
        List<MonoBehaviour> receivers = new List<MonoBehaviour>(behaviours);
        foreach (MonoBehaviour mb in receivers)
        {
            // A receiver destroyed by an earlier receiver during the same send compares equal to
            // null under Unity's == and is skipped.
            if (mb == null || (type == SendType.OnlyActived && !mb.gameObject.activeInHierarchy))
            {
                continue;
            }
            // The lookup runs by reflection for every receiver on every send. Nothing is cached.
            MethodInfo method = Find(mb.GetType(), name, args.Length);
            if (method == null)
            {
                continue;
            }
            try
            {
                // A method with no parameters is invoked with null arguments. An exception thrown
                // inside the method arrives wrapped in TargetInvocationException, and only its
                // inner exception is logged.
                method.Invoke(mb, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogError(name + ": " + e.InnerException);
            }
        }
    }

    public static void SendEvent(SendType type, string name, params object[] args)
    {
        Send(type, EventPrefix + name, args);
    }

    private static MethodInfo Find(Type type, string name, int argCount)
    {
        // The walk starts at the concrete type and stops before MonoBehaviour, so Unity's own
        // methods never match. DeclaredOnly on each level also finds private methods of base
        // classes, and the most derived match wins. Only the number of parameters is compared, not
        // their types.
        for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        {
            foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (m.Name == name && m.GetParameters().Length == argCount)
                {
                    return m;
                }
            }
        }
        return null;
    }
}
