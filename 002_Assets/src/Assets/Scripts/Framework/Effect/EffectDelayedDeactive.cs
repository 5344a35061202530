/*
 * Each enable restarts a countdown of delayTime seconds, not scaled by play speed, after which
 * SetActiveEx(false) is called.
 */
using UnityEngine;

public class EffectDelayedDeactive : EffectBase
{
    public float time = 0;
    public float delayTime = 2.5f;
    private void Deactive()
    {
        gameObject.SetActiveEx(false);
    }

    private void OnEnable()
    {
        CancelInvoke("Deactive");
        Invoke("Deactive", delayTime);
    }
}
