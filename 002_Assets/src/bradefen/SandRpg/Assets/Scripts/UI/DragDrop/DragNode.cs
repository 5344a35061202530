/*
 * Marks a draggable UI element, holds its owning DragDrop and caches its RectTransform at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

public class DragNode : MonoBehaviour
{
    public DragDrop Controller;
    public RectTransform rectTransform;

    void Start()
    {
        rectTransform = GetComponent<RectTransform>();
    }
}
