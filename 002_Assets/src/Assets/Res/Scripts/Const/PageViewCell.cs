/*
 * A component that only stores a page index for its GameObject.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class PageViewCell : MonoBehaviour {
    public int PageIndex;
}
