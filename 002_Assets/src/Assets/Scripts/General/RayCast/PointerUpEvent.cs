/*
 * Declares a named UnityEvent type whose listeners receive one float argument.
 */
using UnityEngine.Events;

public class PointerUpEvent : UnityEvent<float>
{
}
