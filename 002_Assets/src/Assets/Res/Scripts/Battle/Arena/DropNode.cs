/*
 * Holds a DragDrop reference and caches the object's own RectTransform in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class DropNode : MonoBehaviour{
    public DragDrop Controller;
    public RectTransform rectTransform;

    void Awake() {
        rectTransform = this.GetComponent<RectTransform>();
    }
}
