/*
 * Serializable UnityEvent types with no arguments, which Action raises when it finishes and when
 * it is disabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
namespace Anim
{
    [Serializable]
    public class FinishedCallback : UnityEvent
    {

    }
    [Serializable]
    public class DisableCallback : UnityEvent
    {

    }
}
