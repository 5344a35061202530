/*
 * Publishes its own Camera through a static field on Awake; when several exist, the last one to
 * wake is the one stored.
 */
using UnityEngine;

public class CloseUpCamera : MonoBehaviour
{
    public static Camera Camera;

    void Awake()
    {
        Camera = GetComponent<Camera>();
    }
}
