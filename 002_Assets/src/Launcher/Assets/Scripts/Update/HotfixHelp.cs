/*
 * Loads an optional hotfix assembly from raw bytes and invokes public parameterless static methods
 * on its HotFix.Main type. Init runs right after loading, and IntoGame runs when IntoGame is
 * called. Without the file, Loaded stays false and each call is skipped. A missing type or method
 * is also skipped without error.
 */
using System;
using System.IO;
using System.Reflection;

/// <summary>
/// 热更程序集: 下载目录或包内有 hotfix/hotfix.dll 时加载, 并在各时机调用其入口 HotFix.Main 的同名静态方法
/// </summary>
public class HotfixHelp
{
    public const string HotfixFile = "hotfix/hotfix.dll";
    public const string EntryType = "HotFix.Main";

    private static HotfixHelp _instance;

    public static HotfixHelp I
    {
        get
        {
            if (_instance == null)
            {
                _instance = new HotfixHelp();
            }
            return _instance;
        }
    }

    private Assembly _assembly;

    public bool Loaded
    {
        get { return _assembly != null; }
    }

    public void LoadHotFixAssembly()
    {
        // Cleared first, so finding no file leaves Loaded false.
        _assembly = null;
        string path = FileVersionMgr.I.GetFilePathByExist(HotfixFile);
        if (string.IsNullOrEmpty(path))
        {
            return;
        }
        _assembly = Assembly.Load(File.ReadAllBytes(path));
        Call("Init");
    }

    public void IntoGame()
    {
        Call("IntoGame");
    }

    private void Call(string method)
    {
        if (_assembly == null)
        {
            return;
        }
        Type type = _assembly.GetType(EntryType);
        // Only public static methods with no parameters match. They are invoked with a null target
        // because they are static.
        MethodInfo info = type == null ? null : type.GetMethod(method, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
        if (info != null)
        {
            info.Invoke(null, null);
        }
    }
}
