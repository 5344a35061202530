/*
 * Destroys its GameObject ReleaseTime seconds after each enable. Disabling cancels the pending
 * destroy, and re-enabling or ReEnabled restarts the countdown.
 */
using UnityEngine;

public class AutoRelease : MonoBehaviour
{
    public float ReleaseTime = 1f;

    void OnDisable()
    {
        CancelInvoke();
    }

    void OnEnable()
    {
        CancelInvoke();
        Invoke("destroy", ReleaseTime);
    }

    public void ReEnabled()
    {
        OnEnable();
    }

    void destroy()
    {
        Destroy(gameObject);
    }
}
