/*
 * Applies the inspector-set frame-rate target, 60 by default, to the application on Awake.
 */
using UnityEngine;

public class InitSetting : MonoBehaviour 
{
    public int targetFrameRate = 60;
    private void Awake()
    {
        Application.targetFrameRate = targetFrameRate;
    }
}
