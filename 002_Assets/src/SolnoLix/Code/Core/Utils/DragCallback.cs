/*
 * Serializable UnityEvent carrying PointerEventData, so drag listeners can be wired in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

[System.Serializable]
public class DragCallback : UnityEvent<PointerEventData> { }
