/*
 * A fixed set of four platform values, each identified by its name. From maps a Unity
 * RuntimePlatform onto one of them, and the implicit conversion lets a RuntimePlatform be compared
 * directly with these values. Equality and hashing both use the name string.
 */
using UnityEngine;

/// <summary>
/// 运行平台 (服务器与资源目录用其小写名), 可与 RuntimePlatform 比较
/// </summary>
public class Platform
{
    public static readonly Platform ANDROID = new Platform("ANDROID");
    public static readonly Platform IOS = new Platform("IOS");
    public static readonly Platform PC = new Platform("PC");
    public static readonly Platform EDITOR = new Platform("EDITOR");

    private readonly string _name;

    /// <summary>
    /// The constructor is private, so the four static fields are the only instances and _name is
    /// never null.
    /// </summary>
    private Platform(string name)
    {
        _name = name;
    }

    public static Platform From(RuntimePlatform platform)
    {
        switch (platform)
        {
            case RuntimePlatform.Android:
                return ANDROID;
            case RuntimePlatform.IPhonePlayer:
                return IOS;
            // Windows, macOS and Linux players all map to PC.
            case RuntimePlatform.WindowsPlayer:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.LinuxPlayer:
                return PC;
            // Every RuntimePlatform not listed above, editors included, maps to EDITOR.
            default:
                return EDITOR;
        }
    }

    /// <summary>
    /// This lets an expression such as Application.platform == Platform.IOS compile through the
    /// operator below.
    /// </summary>
    public static implicit operator Platform(RuntimePlatform platform)
    {
        return From(platform);
    }

    public static bool operator ==(Platform a, Platform b)
    {
        // It is null-safe: two nulls are equal, one null is unequal, and otherwise the names are
        // compared.
        return ReferenceEquals(a, null) ? ReferenceEquals(b, null) : !ReferenceEquals(b, null) && a._name == b._name;
    }

    public static bool operator !=(Platform a, Platform b)
    {
        return !(a == b);
    }

    public override bool Equals(object obj)
    {
        Platform other = obj as Platform;
        return other != null && other._name == _name;
    }

    public override int GetHashCode()
    {
        return _name.GetHashCode();
    }

    public override string ToString()
    {
        return _name;
    }
}
