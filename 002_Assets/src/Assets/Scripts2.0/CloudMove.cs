/*
 * Moves the object right by speed every frame, not per second; once x passes the design width it
 * wraps to minus that width, with y and z reset to zero.
 */
using UnityEngine;

public class CloudMove : MonoBehaviour
{
    public float speed = 0.2f;

    void Update()
    {
        transform.localPosition += new Vector3(speed, 0, 0);
        if (transform.localPosition.x > Utils.DesignWidth)
        {
            transform.localPosition = new Vector3(-Utils.DesignWidth, 0, 0);
        }
    }
}
