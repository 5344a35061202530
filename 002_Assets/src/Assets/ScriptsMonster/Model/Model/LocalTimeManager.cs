/*
 * Runs one persistent component that drives three static delegate chains from Unity's Update: one
 * every frame, one with the frame's delta, and one once per second. All three use unscaled time,
 * so they keep running when Time.timeScale changes. Callers subscribe through the static Add and
 * Remove methods, which work even before any instance exists. The chains only fire once some
 * instance is updating, which Instance() ensures by creating a GameObject on demand.
 * ClearAllDelegate empties every chain and destroys the component.
 */
using UnityEngine;

public class LocalTimeManager : MonoBehaviour
{
    public static LocalTimeManager instance;

    /// <summary>
    /// Static, so subscriptions do not belong to any instance and stay until they are removed or
    /// ClearAllDelegate runs.
    /// </summary>
    static FrameUpdate _frameUpdate;
    static DeltaTimeUpdate _deltaTimeUpdate;
    static SecondUpdate _secondUpdate;

    /// <summary>
    /// Builds up unscaled time toward the next per-second tick.
    /// </summary>
    float seconds = 0;
    public static LocalTimeManager Instance()
    {
        if (instance == null)
        {
            GameObject obj = new GameObject("LocalTimeManager");
            instance = obj.AddComponent<LocalTimeManager>();
        }
        return instance;
    }
    void Awake()
    {
        // Each new component overwrites instance, so the reference always points to the latest
        // one.
        instance = this;
        DontDestroyOnLoad(this);
    }
    void Update()
    {
        seconds += Time.unscaledDeltaTime;
        if (_frameUpdate != null)
        {
            _frameUpdate();
        }
        if (_deltaTimeUpdate != null)
        {
            _deltaTimeUpdate(Time.unscaledDeltaTime);
        }
        // Subtracting 1 keeps the leftover fraction, so 1.03 s becomes 0.03 s. At most one tick
        // fires per frame and it always reports 1, so after a 2.5 s frame ticks fire on that frame
        // and the next, leaving 0.5.
        if (seconds > 1f)
        {
            seconds -= 1f;
            if (_secondUpdate != null)
            {
                _secondUpdate(1);
            }
        }
    }

    public static void AddUpdateDelegate(FrameUpdate update)
    {
        _frameUpdate += update;
    }

    public static void RemoveUpdateDelegate(FrameUpdate update)
    {
        _frameUpdate -= update;
    }

    public static void AddDeltaUpdate(DeltaTimeUpdate deltaUpdate)
    {
        _deltaTimeUpdate += deltaUpdate;
    }

    public static void RemoveDeltaUpdate(DeltaTimeUpdate deltaUpdate)
    {
        _deltaTimeUpdate -= deltaUpdate;
    }

    public static void AddUpdatePersecond(SecondUpdate secondUpdate)
    {
        _secondUpdate += secondUpdate;
    }

    public static void RemoveUpdatePersecond(SecondUpdate secondUpdate)
    {
        _secondUpdate -= secondUpdate;
    }

    public static void ClearAllDelegate()
    {
        _frameUpdate = null;
        _deltaTimeUpdate = null;
        _secondUpdate = null;
        if (instance != null)
        {
            Destroy(instance);
        }
    }
}
