/*
 * Declares a named UnityEvent type whose listeners take no arguments.
 */
using UnityEngine.Events;

public class PointerEvent : UnityEvent
{
}
