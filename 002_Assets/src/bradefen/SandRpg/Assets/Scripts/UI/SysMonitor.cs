/*
 * Chooses an ISys implementation from SysName in Awake and uses it to refresh Target: its enabled
 * state and CD time once in Start, then its enabled state every frame.
 */
using UnityEngine;
using SMonitor;

public class SysMonitor : MonoBehaviour
{
    public enum SysClassName
    {
        None = 0,
        Encounter,
    }
    public ISys Sys;
    public SysClassName SysName;

    public GameObject Target;

	void Awake ()
    {
        switch (SysName)
        {
            case SysClassName.Encounter:
                Sys = new Encounter();
                break;
            default:
                break;
        }	
	}

    void Start()
    {
        Sys.RefreshEnabled(Target);
        Sys.RefreshCDTime(Target);
    }

    void Update()
    {
        Sys.RefreshEnabled(Target);
    }
}
