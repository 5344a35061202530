/*
 * On start, enables debug mode and spawns an in-game debug console under this object only when the
 * server name begins with "test_"; otherwise it sets release mode.
 */
using UnityEngine;

public class DebugLogHelp : MonoBehaviour {



    public void Awake()  {
    }

    public void Start()
    {
        if (!Request.Server.StartsWith("test_"))
        {
            Utils.Archive = Utils.ArchiveType.Release;
            return;
        }
        InitDebugLogPrefab();
    }

    private void InitDebugLogPrefab()
    {
        Utils.Archive = Utils.ArchiveType.Debug;
        GameObject prefab = Resources.Load<GameObject>("UI/Start/IngameDebugConsole");
        GameObject.Instantiate<GameObject>(prefab, transform);
    }
}
