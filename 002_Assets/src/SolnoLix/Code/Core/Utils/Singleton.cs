/*
 * Provides two lazily created global-instance bases: MonoSingleton<T> for components and
 * Singleton<T> for plain classes. MonoSingleton<T> first looks for an existing T among loaded
 * objects, otherwise creates a GameObject named after the type, and keeps the object across scene
 * loads. It stops handing out instances once the application quits or the instance is disposed.
 * Singleton<T> constructs T with new() on first access and runs its Initialization hook.
 * DestroyInstance runs UnInitialization and clears the reference, so the next access builds a
 * fresh one.
 */
using UnityEngine;

/// <summary>
/// MonoSingleton 用法： public class RRR :MonoSingleton<RRR>
/// </summary>
/// <typeparam name="T"></typeparam>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    static protected T mInstance     = null;
    static protected string mInstanceName;
    public static T Instance
    {
        get
        {
            return getInstance();
        }
    }

    /// <summary>
    /// Returns null with a warning once mAlive is false. Otherwise the lock guards the
    /// find-or-create step, which searches loaded objects before creating a new GameObject.
    /// </summary>
    static protected T getInstance()
    {
        if(!mAlive)
        {
            Utils.LogWarning(string.Format("[Singleton] Instance {0} already destroyed on application quit. Won't create again - returning null.", typeof(T).Name));
            return null;
        }
        lock (mLock)
        {
            if (mInstance == null)
            {
                mInstance = (T)FindObjectOfType(typeof(T));
                if (mInstance == null)
                {
					// Example: for a type Foo the new object is named "Foo(Singleton)".
					mInstanceName = string.Format("{0}(Singleton)", typeof(T).ToString()); 
                    GameObject singleton = new GameObject(mInstanceName);
                    mInstance = singleton.AddComponent<T>();
                }
            }
            return mInstance;
        }
    }
    protected static object mLock = new object();
    
    /// <summary>
    /// Only the object that holds the instance tears it down; a copy on another GameObject returns
    /// early. UnInitialization runs before the GameObject is destroyed. mAlive is then cleared, so
    /// later Instance calls return null instead of recreating.
    /// </summary>
    protected void Dispose()
    {
        if (mInstance != null && mInstance.gameObject != base.gameObject)
            return;
        if (mInstance != null)
        {
            mInstance.UnInitialization();
            UnityEngineExtensions.DestroySafe(mInstance.gameObject);
        }
        mAlive = false;
        if (mInstance!=null && mInstance.gameObject == base.gameObject)
            mInstance = null;
    }

    protected static bool mAlive = true;
    //开启
    protected virtual void Awake()
    {
        // A second copy on a different GameObject destroys its own object. Otherwise this
        // component becomes the instance if none is set yet.
        if (mInstance != null && mInstance.gameObject != base.gameObject)
        {
            UnityEngineExtensions.DestroySafe(base.gameObject);
        }
        else if (mInstance == null)
        {
            mInstance = this.GetComponent<T>();
        }
        Instance.Initialization();
        DontDestroyOnLoad(base.gameObject);
    }
	//应用结束
    protected virtual void OnApplicationQuit()
    {
        mAlive = false;
    }
	//仅在销毁时调用
    protected virtual void OnDestroy()
    {
        Dispose();
    }

    /// <summary>
    /// False both before any instance exists and after quit or disposal has cleared mAlive.
    /// </summary>
    public static bool IsAlive
    {
        get
        {
            if (mInstance == null)
            {
                return false;
            }
            return mAlive;
        }
    }

    protected virtual void Initialization()
    {

    }
    protected virtual void UnInitialization()
    {

    }
}

public class Singleton<T> where T : class ,new()
{
    private static T mInstance = null;

    protected Singleton()
    {
    }

    public static T Instance
    {
        get
        {
            if (mInstance == null)
                CreateInstance();
            return mInstance;
        }
    }

    public static void CreateInstance()
    {
        if (mInstance == null)
        {
            // The as-cast requires T to derive from Singleton<T>, so that its Initialization
            // override runs once, right after construction.
            mInstance = new T();
            (mInstance as Singleton<T>).Initialization();
        }
    }

    public static void DestroyInstance()
    {
        if (mInstance != null)
        {
            (mInstance as Singleton<T>).UnInitialization();
            mInstance = null;
        }
    }

    public static T GetInstance()
    {
        if (mInstance == null)
        {
            CreateInstance();
        }
        return mInstance;
    }

    public static bool HasInstance()
    {
        return mInstance != null;
    }

    protected virtual void Initialization()
    {
       
    }
    protected virtual void UnInitialization()
    {
        
    }
}
