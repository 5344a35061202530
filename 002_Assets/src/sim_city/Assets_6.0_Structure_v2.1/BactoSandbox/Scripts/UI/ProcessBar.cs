/*
 * Declares a serializable UnityEvent that carries two float values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[Serializable]
public class DragRectEvent : UnityEvent<float, float> { }
