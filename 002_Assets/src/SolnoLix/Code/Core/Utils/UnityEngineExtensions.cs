/*
 * Extension helpers for Unity objects. They toggle activity only when it changes, hide by scale,
 * cast to RectTransform, get or add components, search parents up to a depth, remove children,
 * reset transforms, destroy without a null check, and format colors as hex text. Most Component
 * overloads forward to the GameObject versions.
 */
using UnityEngine;

public static class UnityEngineExtensions
{
    /// <summary>
    /// 状态不同时才设置，避免重复触发 OnEnable/OnDisable
    /// </summary>
    public static void SetActiveEx(this GameObject go, bool active)
    {
        // Unity's overloaded null check also treats destroyed objects as null; activeSelf compares
        // the object's own flag, not its active state in the hierarchy.
        if (go != null && go.activeSelf != active)
        {
            go.SetActive(active);
        }
    }

    public static void SetActiveEx(this Component component, bool active)
    {
        if (component != null)
        {
            component.gameObject.SetActiveEx(active);
        }
    }

    /// <summary>
    /// 用缩放显示/隐藏，不触发激活状态的变化
    /// </summary>
    public static void SetScaleEx(this Component component, bool show)
    {
        // Scale zero hides the object but keeps it active, so its scripts keep updating.
        component.transform.localScale = show ? Vector3.one : Vector3.zero;
    }

    public static RectTransform Rect(this Component component)
    {
        // The as cast yields null when the object has a plain Transform.
        return component.transform as RectTransform;
    }

    public static RectTransform Rect(this GameObject go)
    {
        return go.transform as RectTransform;
    }

    public static T GetOrAddComponent<T>(this GameObject go) where T : Component
    {
        T component = go.GetComponent<T>();
        if (component == null)
        {
            component = go.AddComponent<T>();
        }
        return component;
    }

    public static T GetOrAddComponent<T>(this Component component) where T : Component
    {
        return component.gameObject.GetOrAddComponent<T>();
    }

    /// <summary>
    /// 从自身向上找组件，最多找 depth 层
    /// </summary>
    public static T GetSelfOrParentsComponent<T>(this Component component, int depth) where T : Component
    {
        Transform trans = component.transform;
        // depth counts levels above the start: depth 0 checks only this object, and depth 2 checks
        // self, parent and grandparent; the search stops early at the root.
        for (int i = 0; i <= depth && trans != null; i++)
        {
            T ret = trans.GetComponent<T>();
            if (ret != null)
            {
                return ret;
            }
            trans = trans.parent;
        }
        return null;
    }

    public static void RemoveAllChildren(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            // Object.Destroy takes effect after the current frame, so the destroyed children still
            // exist until then.
            Object.Destroy(transform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// 还原本地坐标、旋转与缩放
    /// </summary>
    public static void Init(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static void DestroySafe(this Object obj)
    {
        if (obj != null)
        {
            Object.Destroy(obj);
        }
    }

    /// <summary>
    /// 富文本颜色用的 RRGGBB
    /// </summary>
    public static string ToRGB(this Color color)
    {
        // Converting to Color32 maps 0..1 channels to 0..255, so Color.red gives "FF0000"; alpha
        // is dropped.
        Color32 c = color;
        return c.r.ToString("X2") + c.g.ToString("X2") + c.b.ToString("X2");
    }
}
